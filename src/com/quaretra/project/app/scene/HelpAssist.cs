/*
 * Shows a full-screen help popup for a help state until it has been dismissed once, remembering
 * that in PlayerPrefs. Open reuses one static instance, stores the callback and starts it. If the
 * state is not yet marked complete, its images load one after another in a coroutine and are then
 * handed to the popup. Closing the popup marks the state complete and fires the callback; an
 * already-complete state fires the callback at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Ext.Unity3D.Cdn;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

namespace com.quaretra.project.app.scene
{
	public class HelpAssist
	{
		/// <summary>
		/// Shared instance; each Open replaces its callback, and Close only drops the reference.
		/// </summary>
		private static HelpAssist Instance = null;

		public delegate void CompleteCallback();
		private CompleteCallback completeCallback = null;

		private HelpControl.STATE state;

		private List<WWWFile.Result> imageSaveResult;

		public static void Open(HelpControl.STATE state, CompleteCallback callback = null)
		{
			if (Instance == null)
			{
				Instance = new HelpAssist();
			}

			Instance.completeCallback = callback;
			Instance.Start(state);
		}

		public static void Close()
		{
			Instance = null;
		}

		private void Start(HelpControl.STATE state)
		{
			this.state = state;

			bool completed = this.GetCompleted(this.state);

			if (!completed)
			{
				var pathList = HelpControl.FindFullImages(state, LocaleControl.LanguageBuiltInType);

				LoadingIndicator.Active();

				// The lambda runs after every path has been tried; textures holds only successful
				// loads, so it may be shorter than pathList or empty.
				CoroutineTaskManager.AddTask(this.OnTask(pathList, (List<Texture2D> textures) =>
				{
					LoadingIndicator.Complete();

					FullHelpPopup.Params param = new FullHelpPopup.Params();
					param.btnOkIsImage = true;
					param.textures = textures;

					ViewControl.OpenPopup("Custom/Popup_Full_Help", param, (Popup pop, Popup.Result btn) =>
					{
						// imageSaveResult is assigned in OnTask before this popup can open.
						this.imageSaveResult.Clear();
						this.imageSaveResult = null;

						this.SetCompleted(this.state, true);

						this.Complete();
					}, null);
				}));
			}
			else
			{
				this.Complete();
			}
		}

		private void Complete()
		{
			if (this.completeCallback != null) this.completeCallback();

			// Cleared after the call, so a later Complete without a new Open does nothing.
			this.completeCallback = null;
		}

		private IEnumerator OnTask(List<WWWFile.DownloadPath> pathList, Action<List<Texture2D>> callback)
		{
			var wfef = new WaitForEndOfFrame();
			var textures = new List<Texture2D>();

			this.imageSaveResult = new List<WWWFile.Result>();

			foreach (var path in pathList)
			{
				// isWait is cleared by the load's result callback, and the loop below yields a
				// frame at a time until then, so images load strictly in path order.
				bool isWait = true;

				this.imageSaveResult.Add(WWWFile.LoadFrom_File_or_Location(
					WWWFile.TYPE.TEXTURE,
					path.FilePath(),
					path.Version(),
					path.Locations(),
					16u,
					WWWFile.ORDER.SEQUENTIAL,
					(WWWFile.Result ret) =>
					{
						if (ret.Value.IsSucceed) textures.Add(ret.Value.Texture);

						isWait = false;
					}));

				while (isWait)
				{
					yield return wfef;
				}
			}

			if (callback != null) callback(textures);
		}

		private bool GetCompleted(HelpControl.STATE state)
		{
			string key = string.Format("help_full_{0}", state.ToString());

			// An unset key defaults to "False"; bool.Parse reads the "True" or "False" that
			// SetCompleted writes under "help_full_" plus the enum name.
			return bool.Parse(PlayerPrefs.GetString(key, bool.FalseString));
		}

		private void SetCompleted(HelpControl.STATE state, bool value)
		{
			string key = string.Format("help_full_{0}", state.ToString());

			PlayerPrefs.SetString(key, value.ToString());
		}
	}
}
