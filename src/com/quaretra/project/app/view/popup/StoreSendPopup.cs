/*
 * Runs a three-step send flow inside one input popup: Input, Confirm and Result. Each Refresh
 * method sets the state, shows only its own section and relabels the buttons from Params. OnBuild
 * fills the header, guide, item image, price and card pack view, then enters Input. In Input the
 * base InputPopup check decides the click. In Confirm, OK calls onSendClicked and Cancel returns
 * to Input, and both keep the popup open. RefreshConfirm and RefreshResult are public and move the
 * flow forward when called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.String;

using com.quaretra.project.app;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class StoreSendPopup : com.quaretra.project.app.view.popup.InputPopup
	{
		public class Params : InputPopup.Params
		{
			public Action<StoreSendPopup> onSendClicked = null;
			/// <summary>
			/// Decides in OnBuild whether the premium card pack view is shown.
			/// </summary>
			public TYPE itemType = TYPE.RhythmPoint;

			public string headerNickname = null;
			public string headerMessage = null;

			public WWWFile.DownloadPath imagePath;
			public int price = 0;
			public int packIndex;

			public WWWFile.DownloadPath profilePath;
			public string guide;

			/// <summary>
			/// Button labels for each step, applied by the matching Refresh method.
			/// </summary>
			public string btnOkTextInput;
			public string btnCancelTextInput;
			public string btnOkTextConfirm;
			public string btnCancelTextConfirm;
			public string btnOkTextResult;
		}

		public enum TYPE
		{
			RhythmPoint = 0,
			Headphone,
			CardPack,
		}

		public enum STATE
		{
			Input = 0,
			Confirm,
			Result,
		}

		[SerializeField]
		UnityEngine.UI.Text headerNickname,headerMessage;
		
		[SerializeField]
		private Ext.Unity3D.UI.UICache confirmBase;
		[SerializeField]
		private UnityEngine.UI.Text nickname,guide;
		[SerializeField]
		private Profile profile;
		[SerializeField]
		private Ext.Unity3D.UI.UICache confirmMessageBase;
		[SerializeField]
		private UnityEngine.UI.Text confirmMessage;

		[SerializeField]
		private RawImage itemImage;
		[SerializeField]
		private UnityEngine.UI.Text price;
		[SerializeField]
		private CardPackView premiumCardPack;
		
		[SerializeField]
		private Ext.Unity3D.UI.UICache resultBase;
		[SerializeField]
		private UnityEngine.UI.Text resultDetailed;
		[SerializeField]
		private UnityEngine.UI.Text resultMessage;
		
		/// <summary>
		/// Current step, read by OnClickOverride to decide how a button press is handled.
		/// </summary>
		private STATE state;

		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Params)this.paramBuffer;
			
			this.headerNickname.text = param.headerNickname;
			this.headerMessage.text = param.headerMessage;
			
			this.guide.text = param.guide;
			
			WWWManaged.SetCdnTexture(this.itemImage, param.imagePath);
			
			this.price.text = param.price.ToCommaSeparatedStringI(3);
			
			// Only CardPack shows the premium card pack view, refreshed for packIndex; the other
			// types hide it.
			switch(param.itemType)
			{
			case TYPE.RhythmPoint:
				this.premiumCardPack.Inactive();
				break;
			case TYPE.Headphone:
				this.premiumCardPack.Inactive();
				break;
			case TYPE.CardPack:
				this.premiumCardPack.Active();
				this.premiumCardPack.Refresh(param.packIndex, true);
				break;
			}
			
			// Every build starts at the Input step.
			RefreshInput();
		}

		protected override bool OnClickOverride(GameObject go)
		{
			switch(state)
			{
			case STATE.Input:
				// The base check runs here, so tryConfirmCallback can still veto OK.
				return base.OnClickOverride(go);
			case STATE.Confirm:
				// OK only notifies onSendClicked; reaching Result takes a call to RefreshResult.
				if(this.retBuffer.isOk)
				{
					var param = (Params)this.paramBuffer;

					if(param.onSendClicked != null)
						param.onSendClicked(this);
				}
				else
					RefreshInput();
				return false;
			case STATE.Result:
				// In Result any button press goes through.
				return true;
			}
			
			// Reached only for an undefined state value, which blocks the click.
			return false;
		}
		
		/// <summary>
		/// Shows the input section with both buttons; also the target of Cancel from Confirm.
		/// </summary>
		private void RefreshInput()
		{
			var param = (Params)this.paramBuffer;
			
			this.state = STATE.Input;
			
			this.inputBase.gameObject.SetActive(true);
			this.confirmBase.gameObject.SetActive(false);
			this.resultBase .gameObject.SetActive(false);
			
			this.BtnOkString = param.btnOkTextInput;
			this.btnOk.transform.SetLocalPositionX(132f);
			this.BtnCancelVisible = true;
			this.BtnCancelString = param.btnCancelTextInput;
		}
		
		public void RefreshConfirm(WWWFile.DownloadPath profilePath, string nickname, string message)
		{
			var param = (Params)this.paramBuffer;
			
			this.state = STATE.Confirm;
			
			this.inputBase.gameObject.SetActive(false);
			this.confirmBase.gameObject.SetActive(true);
			this.resultBase .gameObject.SetActive(false);
			
			this.profile.UpdateFace(profilePath);
			
			this.nickname.text = nickname;
			
			// The message section appears only for a non-empty message.
			if(!String.IsNullOrEmpty(message))
			{
				this.confirmMessageBase.gameObject.SetActive(true);
				this.confirmMessage.text = message;
			}
			else
			{
				this.confirmMessageBase.gameObject.SetActive(false);
			}
			
			this.BtnOkString = param.btnOkTextConfirm;
			this.btnOk.transform.SetLocalPositionX(132f);
			this.BtnCancelVisible = true;
			this.BtnCancelString = param.btnCancelTextConfirm;
		}

		public void RefreshResult(string detailed, string message)
		{
			var param = (Params)this.paramBuffer;
			
			this.state = STATE.Result;
			
			this.inputBase.gameObject.SetActive(false);
			this.confirmBase.gameObject.SetActive(false);
			this.resultBase .gameObject.SetActive(true);
			
			this.resultDetailed.text = detailed;
			this.resultMessage.text = message;
			
			this.BtnOkString = param.btnOkTextResult;
			// OK moves to x 0 because cancel is hidden here; the two-button steps place it at 132.
			this.btnOk.transform.SetLocalPositionX(0f);
			this.BtnCancelVisible = false;
		}
	}
}
