/*
 * Shows a card and its materials, and the first Ok starts an intensify through onEventTry.
 * IntensifyResult then takes the outcome, reports success or failure to the caller, plays a sound
 * and turns Ok into the next button. MissMatchPrice instead closes the popup with a flagged
 * result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class CardIntensifyPopup : Popup
	{
		public class Params : Popup.Params
		{
			public string ratingupText;
			public string upgradeText;
			public string powerupText;
			public string nextText;
			public Color32 ratingupColor;
			public Color32 upgradeColor;
			public Color32 powerupColor;
			public Sprite ratingupSprite;
			public Sprite powerupSprite;
			public string soundSucceed;
			public string soundFailed;
			public bool isRCard;
			public bool isMaxLevel;
			public bool isEvent;
			public CardLargeView.Params selectedCardParams;
			public Func<int, CardLargeView.Params> materialCardParams;
			public Action<CardIntensifyPopup, bool> onResultSucceed;
			public Action<CardIntensifyPopup> onResultFailed;
			public Action<CardIntensifyPopup> onEventTry;
		}

		public class Result : Popup.Result
		{
			public bool isMaxLevel = false;
			public bool isMissMatchPrice = false;

			/// <summary>
			/// Clears both flags as well as the base fields.
			/// </summary>
			public override void Clear()
			{
				base.Clear();
				isMaxLevel = false;
				isMissMatchPrice = false;
			}
		}

		#region SerializeField
		[SerializeField] private CardStatInfoView stat = null;
		[SerializeField] private CardLargeView newCard = null;
		[SerializeField] private CardLargeView[] materialCards = null;
		[SerializeField] private Image tryIcon = null;
		#endregion

		private bool isTried = false;

		public CardStatInfoView Stat
		{
			get { return stat; }
		}

		public CardLargeView NewCard
		{
			get { return newCard; }
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			isTried = false;

			newCard.Refresh(param.selectedCardParams);
			if (materialCards != null && param.materialCardParams != null)
			{
				for (int i = 0; i < materialCards.Length; ++i)
				{
					// Each slot asks for its own params by index, and null hides that slot: with
					// two materials over three slots, index 2 returns null and the third slot
					// hides.
					var p = param.materialCardParams(i);
					materialCards[i].gameObject.SetActive(p != null);
					if (p != null)
						materialCards[i].Refresh(p);
				}
			}

			// The R-card case wins over max level; the max-level branch leaves tryIcon's sprite as
			// it was.
			if (param.isRCard)
			{
				BtnOkString = param.ratingupText;
				btnOk.Box.color = param.ratingupColor;
				tryIcon.sprite = param.ratingupSprite;
			}
			else if (param.isMaxLevel)
			{
				BtnOkString = param.upgradeText;
				btnOk.Box.color = param.upgradeColor;
			}
			else
			{
				BtnOkString = param.powerupText;
				btnOk.Box.color = param.powerupColor;
				tryIcon.sprite = param.powerupSprite;
			}
		}

		// The first Ok tries the intensify; the Ok after the result closes the popup.
		protected override bool OnClickOverride(GameObject go)
		{
			// Cancel passes at once with true, and so does any click once a result has come in.
			if (!retBuffer.isOk || isTried)
				return true;

			var param = (Params)paramBuffer;
			// Ok is disabled and Cancel hidden until IntensifyResult enables Ok again.
			BtnOkEnable = false;
			BtnCancelVisible = false;
			LoadingIndicator.Active();
			if (param.onEventTry != null)
				param.onEventTry(this);
			return false;
		}

		/// <summary>
		/// Makes retBuffer this Result subclass, which the casts in IntensifyResult and
		/// MissMatchPrice rely on.
		/// </summary>
		protected override Popup.Result AllocResultType()
		{
			return new Result();
		}

		public void IntensifyResult(bool isMaxLevel, List<bool> results)
		{
			var param = (Params)paramBuffer;
			// Marks the attempt done, so the next Ok passes through OnClickOverride.
			isTried = true;
			((Result)retBuffer).isMaxLevel = isMaxLevel;

			// Success if any entry is true: [false, true] succeeds, and an empty list fails.
			bool succeed = results.Contains(true);
			if (succeed)
			{
				if (param.onResultSucceed != null)
					param.onResultSucceed(this, param.isRCard);
			}
			else
			{
				if (param.onResultFailed != null)
					param.onResultFailed(this);
			}
			SoundFx.Play(succeed ? param.soundSucceed : param.soundFailed);

			BtnOkString = param.nextText;
			BtnOkEnable = true;
		}

		public void MissMatchPrice()
		{
			var ret = (Result)retBuffer;
			// isOk is forced false, so the closing result reads as not confirmed.
			ret.isOk = false;
			ret.isMissMatchPrice = true;
			Close();
		}
	}
}
