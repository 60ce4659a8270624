/*
 * Lays out a row of reward calendar items and a separate row of plus images, each centred
 * horizontally around the origin with a fixed spacing. All of it is done once in OnBuild from
 * Params. Slots past the requested counts stay hidden, and the caller's calendarFunc builds the
 * data for each visible item.
 */
using Ext.Unity3D;
using com.quaretra.project.app.view.sub;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


namespace com.quaretra.project.app.view.popup
{
	public class AttendanceRewardPopup : Popup
	{
		public class Params : Popup.Params
		{
			public int itemCount;
			public int plusCount;
			public Func<CalendarItemView, int, CalendarItemView.Params> calendarFunc;
		}

		[UnityEngine.SerializeField]
		private List<CalendarItemView>	items;
		[UnityEngine.SerializeField]
		private List<Image>				plus;

		[UnityEngine.SerializeField]
		private float interval;

		#region implements Popup
		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = (Params)paramBuffer;

			float haftVal = interval * 0.5f;
			int remainder = param.itemCount % 2;
			// The offset centres the row. With 3 items, centerIndex is 2 and the shift is one
			// interval, so x is -interval, 0 and +interval. With 4 items, centerIndex is 2 and the
			// shift is half an interval, so x is -1.5, -0.5, 0.5 and 1.5 intervals.
			int centerIndex = (param.itemCount >> 1) + remainder;

			for(int i = 0; i < items.Count; ++i)
			{
				CalendarItemView view = items[i];
				if(view == null) continue;

				view.gameObject.SetActive(false);
				if(i < param.itemCount)
				{
					CalendarItemView.Params calendarParam = param.calendarFunc(view, i);

					float posBackVal = (remainder == 1) ? interval : haftVal;
					UnityExtension.SetLocalPositionX(view.CachedTransform, i * interval - (interval * centerIndex) + posBackVal);
					view.gameObject.SetActive(true);

					view.Refresh(calendarParam, i);
				}
			}

			// The plus row reuses the same centring with plusCount and the same interval.
			remainder = param.plusCount % 2;
			centerIndex = (param.plusCount >> 1) + remainder;

			for(int i = 0; i < plus.Count; ++i)
			{
				Image view = plus[i];
				if(view == null) continue;

				view.gameObject.SetActive(false);
				if(i < param.plusCount)
				{
					float posBackVal = (remainder == 1) ? interval : haftVal;
					UnityExtension.SetLocalPositionX(view.rectTransform, i * interval - (interval * centerIndex) + posBackVal);
					view.gameObject.SetActive(true);
				}
			}
		}

		#endregion

	}
}
