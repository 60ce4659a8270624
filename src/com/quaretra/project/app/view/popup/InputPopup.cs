/*
 * Extends the base popup with a set of input fields and an optional verify label. OnBuild hides
 * every field, then clears and reshows each one. It wraps the per-field update and end-edit
 * actions from Params in UnityActions and keeps those wrappers in arrays indexed like the fields,
 * so OnClose can remove exactly those listeners. With isAutoDisableIfEmpty, OK stays disabled
 * until every present field has text. tryConfirmCallback can veto an OK press.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.popup
{
	public class InputPopup : Popup
	{
		/// <summary>
		/// Its result becomes OnClickOverride's return value for an OK press, so false stops that
		/// press from going through.
		/// </summary>
		public delegate bool ValidCheckCallback(InputPopup pop);
		
		/// <summary>
		/// Start values for one field; the element at index i of defaultInputValues is applied to
		/// input field i.
		/// </summary>
		public struct DefaultInput
		{
			public int characterLimit;
			public string text;
			public string placeHolder;
		}
		
		public class Params : Popup.Params
		{
			/// <summary>
			/// When true, OK is enabled only while every present input field holds non-empty text.
			/// </summary>
			public bool isAutoDisableIfEmpty = false;
			public DefaultInput[] defaultInputValues = null;
			/// <summary>
			/// Element i listens to input field i; null elements and elements with no matching
			/// field are skipped.
			/// </summary>
			public System.Action<InputPopup, string>[] updateCallback = null;
			public System.Action<InputPopup, string>[] endEditCallback = null;
			/// <summary>
			/// Text for the verify label; null or empty hides the verify section.
			/// </summary>
			public string verify = null;
			public ValidCheckCallback tryConfirmCallback = null;
		}

		[SerializeField]
		protected UICache inputBase;
		[SerializeField] 
		private InputField[] input;
		
		[SerializeField]
		protected UICache verifyBase;
		[SerializeField]
		private Text verify;

		/// <summary>
		/// Wrappers actually registered on the fields, kept so the same delegate instances can be
		/// removed in OnClose; null entries mean nothing was registered at that index.
		/// </summary>
		protected UnityAction<string>[] updateCallbackArray = null;
		protected UnityAction<string>[] endEditCallbackArray = null;

		#region Input
		public InputField Input
		{
			get { return this.GetInputField(0); }
		}
		
		public string InputString
		{
			get { return this.GetInputString(0); }
			set { this.SetInputString(0, value); }
		}
		
		public int InputCount
		{
			get { return this.input == null ? 0 : this.input.Length; }
		}
		
		public InputField GetInputField(int index)
		{
			// An unset array or an index out of range gives null instead of throwing.
			if(this.input != null && 0 <= index && index < this.input.Length)
				return this.input[index];
			
			return null;
		}
		
		public string GetInputString(int index)
		{
			// Unity's bool conversion also treats a destroyed field as missing, giving an empty
			// string.
			if(this.input != null && 0 <= index && index < this.input.Length && this.input[index])
				return this.input[index].text;
			
			return string.Empty;
		}
		
		public void SetInputString(int index, string value)
		{
			// Null is stored as an empty string so the field never holds null text.
			if(this.input != null && 0 <= index && index < this.input.Length && this.input[index])
				this.input[index].text = value != null ? value : string.Empty;
		}

		/// <summary>
		/// Hides each non-null field without touching its text.
		/// </summary>
		public void ClearInputFields()
		{
			if(this.input != null)
			{
				for(int i=0 ; i<this.input.Length ; ++i)
				{
					if(this.input[i] != null)
						this.input[i].gameObject.SetActive(false);
				}
			}
		}
		#endregion

		#region Verify
		public Text Verify
		{
			get { return this.verify; }
		}
		
		public string VerifyString
		{
			get { return this.verify != null ? this.verify.text : string.Empty; }
			set
			{ 
				// Visibility follows the label's resulting text, so with no label assigned the
				// section stays hidden.
				if(this.verify != null) this.verify.text = string.IsNullOrEmpty(value) == false ? value : string.Empty;
				this.VerifyVisible = string.IsNullOrEmpty(this.VerifyString) == false;
			}
		}

		public bool VerifyVisible
		{
			get { return this.verifyBase != null && this.verifyBase.gameObject != null ? this.verifyBase.gameObject.activeSelf : false; }
			set { if(this.verifyBase != null && this.verifyBase.gameObject != null) this.verifyBase.gameObject.SetActive(value); }
		}
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();
			
			var param = (Params)this.paramBuffer;

			this.VerifyString = param.verify;
			
			this.ClearInputFields();
			for(int i=0 ; i<this.input.Length ; ++i)
			{
				var inputField = this.GetInputField(i);
				if(inputField == null)
					continue;
				
				inputField.text = string.Empty;
				inputField.gameObject.SetActive(true);
				
				// Registered as a method group; OnClose removes it the same way, which matches by
				// target and method.
				if(param.isAutoDisableIfEmpty == true)
					inputField.onValueChanged.AddListener(this.OnCheckEmpty);
			}
			
			if(param.updateCallback != null)
			{
				this.updateCallbackArray = new UnityAction<string>[param.updateCallback.Length];
				for(int i=0 ; i<param.updateCallback.Length ; ++i)
				{
					var action = param.updateCallback[i];
					if(action == null)
						continue;
					
					var inputField = this.GetInputField(i);
					if(inputField == null)
						continue;
					
					// The closure captures this iteration's action, so each field calls its own
					// callback with this popup and the new text.
					UnityAction<string> unityAction = (str)=>{
						action(this, str);
					};
					
					this.updateCallbackArray[i] = unityAction;
					inputField.onValueChanged.AddListener(unityAction);
				}
			}
			
			if(param.endEditCallback != null)
			{
				this.endEditCallbackArray = new UnityAction<string>[param.endEditCallback.Length];
				for(int i=0 ; i<param.endEditCallback.Length ; ++i)
				{
					var action = param.endEditCallback[i];
					if(action == null)
						continue;
					
					var inputField = this.GetInputField(i);
					if(inputField == null)
						continue;
					
					UnityAction<string> unityAction = (str)=>{
						action(this, str);
					};
					
					this.endEditCallbackArray[i] = unityAction;
					inputField.onEndEdit.AddListener(unityAction);
				}
			}
			
			// Defaults are applied after the listeners are attached, so setting text here already
			// reaches the update callbacks and the empty check.
			if(param.defaultInputValues != null)
			{
				for(int i=0 ; i<param.defaultInputValues.Length ; ++i)
				{
					var inputField = this.GetInputField(i);
					if(inputField == null)
						continue;
					
					var defaultInput = param.defaultInputValues[i];
					inputField.characterLimit = defaultInput.characterLimit;
					inputField.text = defaultInput.text;

					// The placeholder is replaced only when a value is given and the placeholder
					// is a Text component.
					if(defaultInput.placeHolder != null && inputField.placeholder && inputField.placeholder is Text)
					{
						var text = inputField.placeholder as Text;
						text.text = defaultInput.placeHolder;
					}
				}
			}
			
			// Runs the check once for the starting state, so the OK button reflects the default
			// texts before any typing.
			if(param.isAutoDisableIfEmpty)
				OnCheckEmpty();
		}
		
		/// <summary>
		/// Only an OK press with a tryConfirmCallback can return false; every other click returns
		/// true.
		/// </summary>
		protected override bool OnClickOverride(GameObject go)
		{
			if(this.retBuffer.isOk)
			{
				var param = (Params)this.paramBuffer;
				if(param.tryConfirmCallback != null)
				{
					return param.tryConfirmCallback(this);
				}
			}

			return true;
		}
		
		protected override void OnClose()
		{
			base.OnClose();
			
			var param = (Params)this.paramBuffer;
			
			if(param.updateCallback != null)
			{
				for(int i=0 ; i<param.updateCallback.Length ; ++i)
				{
					// Uses the wrappers stored by OnBuild at the same index, so only those
					// listeners are removed.
					var action = this.updateCallbackArray[i];
					if(action == null)
						continue;
					
					var inputField = this.GetInputField(i);
					if(inputField == null)
						continue;

					inputField.onValueChanged.RemoveListener(action);
				}
				// Dropping the array makes the next build create fresh wrappers.
				this.updateCallbackArray = null;
			}
			
			if(param.endEditCallback != null)
			{
				for(int i=0 ; i<param.endEditCallback.Length ; ++i)
				{
					var action = this.endEditCallbackArray[i];
					if(action == null)
						continue;
					
					var inputField = this.GetInputField(i);
					if(inputField == null)
						continue;
					
					inputField.onEndEdit.RemoveListener(action);
				}
				this.endEditCallbackArray = null;
			}
			
			for(int i=0 ; i<this.input.Length ; ++i)
			{
				var inputField = this.GetInputField(i);
				if(inputField == null)
					continue;
				
				if(param.isAutoDisableIfEmpty)
					inputField.onValueChanged.RemoveListener(this.OnCheckEmpty);
				
				// Text is cleared after the listeners are removed, so none of them runs for this
				// reset.
				inputField.text = string.Empty;
			}
		}

		/// <summary>
		/// The text argument is ignored; it only lets the method serve as an onValueChanged
		/// listener. Fields are scanned in order and the scan stops at the first empty one: texts
		/// "a" and "" disable OK, and with no fields OK stays enabled.
		/// </summary>
		protected virtual void OnCheckEmpty(string text = "")
		{
			var valid = true;
			
			for(int i=0 ; i<this.input.Length ; ++i)
			{
				var inputField = this.GetInputField(i);
				if(inputField == null)
					continue;

				if(string.IsNullOrEmpty(inputField.text))
				{
					valid = false;
					break;
				}
			}
			
			this.BtnOkEnable = valid;
		}
	}
}
