/*
 * Runs the daily attendance flow. Open fetches attendance info and, unless forced, finishes at
 * once when today's reward is already taken; otherwise it opens the calendar popup, whose
 * callbacks build each day cell and bonus cell. Tapping today's unclaimed cell claims it from the
 * server, shows the rewards through ProvideControl, then refetches the info and plays the check
 * mark. If the day or month turns while the popup is open, the popup closes and the flow restarts
 * forced; any other close runs the completion callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	// The daily attendance: the calendar popup of this month, taking today's reward and the consecutive bonuses.
	public class AttendanceAssist
	{
		/// <summary>
		/// Shared by every Open; a second Open reuses it and replaces the pending callback of the
		/// first.
		/// </summary>
		static AttendanceAssist Instance = null;

		/// <summary>
		/// Run and cleared by Complete, so it fires at most once per Open.
		/// </summary>
		Action completeCallback;
		/// <summary>
		/// The moment the popup opened, which the day and month change checks compare against.
		/// </summary>
		DateTime openTime;
		/// <summary>
		/// Set by Reopen just before it closes the popup, so the close handler restarts the flow
		/// instead of completing it.
		/// </summary>
		bool isReopen = false;

		// isForce: open even when today's reward is already taken (from the menu); the lobby start passes false.
		public static void Open(bool isForce, Action callback = null)
		{
			if (AttendanceAssist.Instance == null)
				AttendanceAssist.Instance = new AttendanceAssist();
			AttendanceAssist.Instance.completeCallback = callback;

			AttendanceAssist.Instance.Start(isForce);
		}

		public static void Close()
		{
			// Only drops the instance and leaves any open popup alone; a later Open creates a new
			// instance.
			AttendanceAssist.Instance = null;
		}

		void Start(bool isForce)
		{
			LoadingIndicator.Active();
			// On failure the error goes to ApiExceptControl, and neither the popup opens nor the
			// completion callback runs.
			AttendanceSystemControl.GetAttendanceInfo(delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();

				if (result != API_RESULT.Ok)
				{
					ApiExceptControl.Except();
					return;
				}

				// On the lobby start, when the reward is already taken, Complete runs without
				// showing any popup.
				if (!isForce && AttendanceSystemControl.IsTakeReward)
				{
					Complete();
					return;
				}

				OpenAttendancePopup();
			});
		}

		void OpenAttendancePopup()
		{
			openTime = TimeControl.CurrentTime;
			// Example: opened on 30 April, DaysInMonth returns 30, so isLastDay is true and the
			// end-today message is used.
			bool isLastDay = openTime.Day == DateTime.DaysInMonth(openTime.Year, openTime.Month);

			AttendancePopup.Params p = new AttendancePopup.Params();
			p.icon = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_ICON);
			p.title = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_TITLE);
			p.btnOkText = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_BTN_OK);
			p.consecutiveBonusText = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_CONS_TITLE);
			p.infoText = LocaleControl.GetString(isLastDay ? LocaleCodes.ATTENDANCE_POP_MSG_END_TODAY : LocaleCodes.ATTENDANCE_POP_MSG_END_EVENT);
			p.monthValue = openTime.Month;
			p.monthText = AttendanceSystemControl.GetMonthText(openTime.Month);

			// These are passed as functions, so the popup reads live values rather than values
			// fixed at open time.
			p.timeFunc = () => TimeControl.CurrentTime;
			p.consecutiveCount = () => AttendanceSystemControl.ConsecutiveCount;
			p.lastConsecutive = () => AttendanceConsecutiveControl.LastConsecutive;
			p.noticeDayChanged = NoticeDayChanged;
			p.noticeMonthChanged = NoticeMonthChanged;
			p.onClickedItemHandler = OnClickedItem;
			p.consecutiveFunc = GetConsecutiveParam;
			p.calendarFunc = GetCalendarParam;

			ViewControl.OpenPopup("Custom/Popup_Attendance", p, delegate (Popup pop, Popup.Result btn)
			{
				// A reopen restarts with isForce true, so the popup shows again even when today's
				// reward is taken; completion waits for a close that is not a reopen.
				if (isReopen)
				{
					isReopen = false;
					Start(true);
				}
				else
				{
					Complete();
				}
			});
		}

		#region Params
		ConsecutionItemView.Params GetConsecutiveParam(ConsecutionItemView view, int index)
		{
			ConsecutionItemView.Params param = view.GetParam();
			// A slot beyond the display list keeps the view's current params unchanged.
			if (index >= AttendanceConsecutiveControl.DisplayList.Count)
				return param;

			AttendanceConsecutiveControl.Data data = AttendanceConsecutiveControl.DisplayList[index];
			param.day = data.Consecutive;
			// A bonus without an item shows only its day count.
			if (data.Item != null)
			{
				param.iconType = data.Item.IconType.Value;
				param.iconDownloadPath = data.Item.IconPath;
				param.iconQuantity = data.Item.Quantity.Value;
			}
			return param;
		}

		CalendarItemView.Params GetCalendarParam(CalendarItemView view, int day)
		{
			CalendarItemView.Params param = view.GetParam();
			param.scale = Vector3.one;

			AttendanceSystemControl.AttendanceItem item = AttendanceSystemControl.Find(day);
			// A day with no table row keeps the default params, except that its scale is set to
			// one.
			if (item == null || item.Data == null)
				return param;

			param.isReward = item.IsTakeReward;
			param.iconType = (short)item.Data.HeaderIconType;
			param.iconDownloadPath = item.Data.HeaderIconPath;
			param.iconQuantity = item.Data.HeaderQuantity;
			return param;
		}

		CalendarItemView.Params GetRewardParam(CalendarItemView view, PackageItem item)
		{
			CalendarItemView.Params param = view.GetParam();
			param.state = CalendarItemView.STATE.Reward;
			param.scale = Vector3.one;
			param.iconType = item.IconType.Value;
			param.iconDownloadPath = item.IconPath;
			param.iconQuantity = item.Quantity.Value;
			return param;
		}
		#endregion

		#region Date change
		bool NoticeDayChanged(AttendancePopup pop)
		{
			DateTime now = TimeControl.CurrentTime;
			// Only a new date inside the same month counts here and month changes are left to
			// NoticeMonthChanged, e.g. 31 January to 1 February returns false.
			if (now.Date == openTime.Date || now.Month != openTime.Month || now.Year != openTime.Year)
				return false;

			Reopen(pop);
			return true;
		}

		bool NoticeMonthChanged(AttendancePopup pop)
		{
			DateTime now = TimeControl.CurrentTime;
			// Any change of month or year, forward or back, refreshes the attendance tables before
			// the reopen.
			if (now.Month == openTime.Month && now.Year == openTime.Year)
				return false;

			// the tables hold the days of one month
			AttendanceControl.Update();
			AttendanceConsecutiveControl.UpdateDisplayList();
			Reopen(pop);
			return true;
		}

		void Reopen(AttendancePopup pop)
		{
			isReopen = true;
			pop.Close();
		}
		#endregion

		#region Receive
		void OnClickedItem(AttendancePopup pop, int index, int day)
		{
			AttendanceSystemControl.AttendanceItem item = AttendanceSystemControl.Find(day);
			if (item == null || item.Data == null)
				return;

			// Only today's unclaimed cell can be claimed; any other cell only opens its contents,
			// and only for gift box or birthday icons.
			if (day != TimeControl.CurrentTime.Day || item.IsTakeReward)
			{
				// a gift box or birthday day shows what it holds
				if (item.Data.HeaderIconType == IconType.GIFT_BOX || item.Data.HeaderIconType == IconType.BIRTH_DAY)
					OpenRewardContents(item.Data);
				return;
			}

			SoundFx.Play(AssetControl.SOUND_SELECT);

			LoadingIndicator.Active();
			AttendanceSystemControl.CheckAttendance(delegate (API_RESULT result, List<ProvideControl.Data> list)
			{
				LoadingIndicator.Complete();

				switch (result)
				{
					case API_RESULT.Ok:
						// The popup is hidden rather than closed, so its close handler does not
						// run and the popup can still play the check mark afterwards.
						pop.Hide();
						// Clearing first keeps rewards left from an earlier grant from showing
						// again.
						ProvideControl.Clear();
						ProvideControl.AddRewards(list, string.Empty);
						ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.All,
							LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_ICON),
							LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_CONS_TITLE),
							LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_MSG_BTN_OK),
							LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_RECEIPT_MSG)));
						ProvideControl.Open(delegate (bool use)
						{
							RefreshReceived(pop, index);
						});
						break;

					// The server already recorded today's claim, so the calendar is still
					// refreshed to show the check mark.
					case API_RESULT.AlreadyTakeReward:
						Popup.Params p = new Popup.Params();
						p.icon = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_ICON);
						p.title = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_TITLE);
						p.message = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_MSG_ALREADY_TAKEN);
						p.btnOkText = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_MSG_BTN_OK);
						ViewControl.OpenNoticePopup(p, delegate (bool isOk)
						{
							RefreshReceived(pop, index);
						});
						break;

					case API_RESULT.NotEnoughDiamond:
						// No refresh happens on this path; the popup stays as it was.
						ViewControl.OpenDiamondShortagePopup();
						break;

					default:
						ApiExceptControl.Except();
						break;
				}
			});
		}

		// Reads the taken days and the consecutive count again, then plays the check on the calendar.
		void RefreshReceived(AttendancePopup pop, int index)
		{
			LoadingIndicator.Active();
			AttendanceSystemControl.GetAttendanceInfo(delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();

				if (result != API_RESULT.Ok)
				{
					ApiExceptControl.Except();
					return;
				}

				// The implicit bool test skips a popup that was destroyed while the request was
				// running.
				if (pop)
					pop.PlayReceive(index, false);
			});
		}

		void OpenRewardContents(AttendanceControl.Data data)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			AttendanceRewardPopup.Params p = new AttendanceRewardPopup.Params();
			p.icon = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_ICON);
			p.title = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_TITLE);
			p.btnOkText = LocaleControl.GetString(LocaleCodes.ATTENDANCE_POP_MSG_BTN_CLOSE);
			p.itemCount = data.Item.Count;
			// Example: 3 items give plusCount 2, and an empty list gives 0 rather than -1.
			p.plusCount = Math.Max(0, data.Item.Count - 1);
			p.calendarFunc = (view, i) => GetRewardParam(view, data.Item[i]);

			ViewControl.OpenPopup("Custom/Popup_Attendance_Reward", p, null);
		}
		#endregion

		void Complete()
		{
			// The callback is cleared before it runs, so a callback that calls Open again keeps
			// the new callback instead of having it wiped.
			var callback = completeCallback;
			completeCallback = null;
			if (callback != null)
				callback();
		}
	}
}
