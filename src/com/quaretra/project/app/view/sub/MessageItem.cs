/*
 * Displays one message as a reusable scroller cell. SetData fills the texts, shows either the
 * receipt or the delete button, and then either starts a per-frame countdown until the expiry time
 * or disables the message right away. Because the scroller reuses cells, every SetData bumps
 * taskSerial; a countdown from an earlier call sees a different serial, or a destroyed object, and
 * stops. Button taps report the message's ObjectId and which button was pressed to the callback
 * supplied in Params.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using Ext.Unity3D.UI;
using EnhancedUI.EnhancedScroller;

namespace com.quaretra.project.app.view.sub
{
	public class MessageItem : EnhancedScrollerCellView
	{
		public enum BUTTON_TYPE
		{
			Detail,
			Receipt,
			Delete,
		}

		/// <summary>
		/// Data for one message; daysText through secondsText are suffixes appended to the
		/// countdown numbers, and timeFunc supplies the current time so the countdown follows the
		/// caller's clock.
		/// </summary>
		public class Params
		{
			public long objectId;
			public int type;									// MESSAGE_TYPE
			public string daysText;
			public string hoursText;
			public string minutesText;
			public string secondsText;
			public string expiredText;
			public string subject;
			public string sender;
			public bool isReceipt;
			public bool isOdd;

			public DateTime expiredTime;						// 만료 시각
			public Func<DateTime> timeFunc;						// 현재 시각을 제공하는 함수
			public Action<long, BUTTON_TYPE> clickedCallback; 
		}

		#region InspectorVariables

		[SerializeField]
		private Button btnDetail = null;

		[SerializeField]
		private GameObject objBg = null;

		[SerializeField]
		private Image	imageType = null;

		[SerializeField]
		private Text	title = null;

		[SerializeField]
		private Text	sender = null;

		[SerializeField]
		private Text	remainingTime = null;

		[SerializeField]
		private Text	expiredTime = null;

		[SerializeField]
		private GameObject objReceipt = null;

		[SerializeField]
		private GameObject objDelete = null;

		[SerializeField]
		private SpritesComponent typeSprites = null;

		#endregion InspectorVariables

		#region PrivateVariables

		/// <summary>
		/// Replaced at the end of each SetData, so a reused cell reports to the newest owner.
		/// </summary>
		private Action<long, BUTTON_TYPE> clickedCallback;

		#endregion PrivateVariables

		#region PrivateVariables

		private bool isDestroy = false;

		/// <summary>
		/// Incremented on every SetData; each countdown captures the value current when it started
		/// and stops once the two differ.
		/// </summary>
		private int taskSerial = 0;

		#endregion PrivateVariables

		#region PublishVariables
		
		public long ObjectId
		{
			get; private set;
		}
		
		#endregion PublishVariables

		#region PublishMethods
		
		public void SetData(Params p)
		{
			ObjectId = p.objectId;

			objBg.SetActive(p.isOdd);

			imageType.sprite = typeSprites.GetSprite(p.type);
			title.text = p.subject;
			sender.text = p.sender;
			expiredTime.text = p.expiredText;

			// Both are cleared first so that exactly one remains: receipt when isReceipt is true,
			// otherwise delete.
			objReceipt.SetActive(false);
			objDelete.SetActive(false);

			if(p.isReceipt == true)
			{
				objReceipt.SetActive(true);
			}
			else
			{
				objDelete.SetActive(true);
			}
			// Re-enabled because a cell reused after an expired message would still have the
			// detail button disabled.
			btnDetail.interactable = true;

			var now = p.timeFunc();
			// Example: the first SetData starts a task holding serial 1; a second call on the same
			// cell makes taskSerial 2, so the first task's signal reports cancelled after its next
			// frame.
			var serial = ++taskSerial;
			if(now < p.expiredTime)
			{
				CoroutineTaskManager.AddTask(RemainingTimeTask(new CancellableSignal(() => {
					// Unity's overloaded == makes null == this true once the component is
					// destroyed, as a second guard alongside isDestroy.
					return (null == this) || isDestroy || serial != taskSerial;
				}), p));
			}
			else
			{
				// Already expired: disables the buttons and shows the expired text without
				// starting a countdown.
				DisabledMessage();

				remainingTime.gameObject.SetActive(false);
				expiredTime.gameObject.SetActive(true);
			}

			clickedCallback = p.clickedCallback;
		}

		private void DisabledMessage()
		{
			btnDetail.interactable = false;
			objReceipt.SetActive(false);
			objDelete.SetActive(false);
		}

		private void OnDestroy()
		{
			isDestroy = true;
		}

		#endregion PublishMethods

		#region PrivateMethods
		
		/// <summary>
		/// Redraws the remaining time every frame until expiry, then disables the message and swaps
		/// to the expired text; it stops early, without that swap, when the signal is cancelled.
		/// </summary>
		private IEnumerator RemainingTimeTask(CancellableSignal signal, Params p)
		{
			var wfef = new WaitForEndOfFrame();

			remainingTime.gameObject.SetActive(true);
			expiredTime.gameObject.SetActive(false);
			DateTime now;

			do
			{
				now = p.timeFunc();

		        // The local shadows the Text field, which is why the label is reached through
		        // this.remainingTime below.
		        var remainingTime = (p.expiredTime - now);
				// Shows only days when at least one day remains, otherwise hours and minutes if an
				// hour remains, otherwise minutes and seconds; e.g. 2h 30m 10s gives "2" hoursText
				// " 30" minutesText.
				if(0 < remainingTime.Days)
				{
					this.remainingTime.text = string.Format("{0}{1}", remainingTime.Days, p.daysText);
				}
				else if(0 < remainingTime.Hours)
				{
					this.remainingTime.text = string.Format("{0}{1} {2}{3}",
						remainingTime.Hours, p.hoursText,
						remainingTime.Minutes, p.minutesText);
				}
				else
				{
					this.remainingTime.text = string.Format("{0}{1} {2}{3}",
						remainingTime.Minutes, p.minutesText,
						remainingTime.Seconds, p.secondsText);
				}
		
				yield return wfef;

				// Checked after the yield, so one label update is always drawn before a cancelled
				// task exits.
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}while(now < p.expiredTime);

			DisabledMessage();

			remainingTime.gameObject.SetActive(false);
			expiredTime.gameObject.SetActive(true);
		}

		#endregion PrivateVariables
		
		#region EventMethods

		/// <summary>
		/// Each handler does nothing when no callback was supplied.
		/// </summary>
		public void OnClickedDetail()
		{
			if(clickedCallback != null)
			{
				clickedCallback(ObjectId, BUTTON_TYPE.Detail);
			}
		}

		public void OnClickedReceipt()
		{
			if(clickedCallback != null)
			{
				clickedCallback(ObjectId, BUTTON_TYPE.Receipt);
			}
		}

		public void OnClickedDelete()
		{
			if(clickedCallback != null)
			{
				clickedCallback(ObjectId, BUTTON_TYPE.Delete);
			}
		}
		
		#endregion EventMethods
	}

}
