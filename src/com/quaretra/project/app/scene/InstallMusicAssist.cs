/*
 * Runs the flow that makes the currently selected music playable and reports true or false through
 * one completion callback. Open reuses a single static instance and calls Start, which branches
 * four ways: if the files are already installed it refreshes their access times, if offline it
 * offers a retry, if on mobile data it asks for confirmation, and otherwise it goes straight to
 * the download popup. The gauge popup polls a progress field that the download callback writes to.
 * A failed download opens a retry popup that loops back into the gauge popup. Complete clears the
 * stored callback after invoking it, so later Complete calls do nothing until Start stores a new
 * callback.
 */
using System;
using System.IO;
using System.Globalization;
using UnityEngine;
using ClientModel = com.quaretra.project.client.model;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

namespace com.quaretra.project.app.scene {
	public class InstallMusicAssist {

		public delegate void CompleteCallback(bool isOk);

		//--------

		private static InstallMusicAssist Instance = null;

		/// <summary>
		/// The instance lives until Close, so a second Open replaces the callback of any flow still
		/// in progress, because Start overwrites completeCallback.
		/// </summary>
		public static void Open(CompleteCallback callback = null) {
			if (InstallMusicAssist.Instance == null) {
				InstallMusicAssist.Instance = new InstallMusicAssist();
			}
			InstallMusicAssist.Instance.Start(callback);
		}

		public static void Close() {
			InstallMusicAssist.Instance = null;
		}
		//--------

		private CompleteCallback completeCallback;
		private float downloadProgress;

		public InstallMusicAssist() {
		}

		private void Complete(bool isOk) {
			if (this.completeCallback != null) {
				this.completeCallback.Invoke(isOk);
			}
			this.completeCallback = null;
		}

		private void Start(CompleteCallback callback) {
			this.completeCallback = callback;
			var musidData = GameControl.SelectedMusic;
			if (musidData.IsInstalledAll) {
				try {
					var now = DateTime.Now;
					// The image and sound files and their ".ver" companions get the current time
					// as their last access time; an IOException is only logged, and the flow still
					// reports true.
					var path1 = musidData.ImagePath._UnsafeAccess_FilePath();
					File.SetLastAccessTime(path1, now);
					File.SetLastAccessTime(path1 + ".ver", now);
					var path2 = musidData.SoundDownloadPath._UnsafeAccess_FilePath();
					File.SetLastAccessTime(path2, now);
					File.SetLastAccessTime(path2 + ".ver", now);
				} catch (IOException e) {
					Debug.LogWarning(e.ToString());
				}

				this.Complete(true);

			} else if (Application.internetReachability == NetworkReachability.NotReachable) {
				// When offline, OK re-runs Start with the same callback, which checks the install
				// state and reachability again; cancel reports false.
				ViewControl.OpenNetworkNotConnectedPopup((pop,btn) => {
					if (btn.isOk) {
						this.Start(callback);
					} else {
						this.Complete(false);
					}
				});

			} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				// On a carrier data network the download starts only after the user confirms.
				ViewControl.OpenDownloadByDataWarningPopup((pop,btn) => {
					if (btn.isOk) { 
						this.OpenInstallMusicPopup(musidData);
					} else {
						this.Complete(false);
					}
				});
				
			} else {
				this.OpenInstallMusicPopup(musidData);
			}
		}

		private void OpenInstallMusicPopup(MusicControl.Data md) {
			// Reset so a gauge reopened from the retry popup starts at zero rather than at the
			// last failed attempt's progress.
			this.downloadProgress = 0;

			GaugePopup.Params p = new GaugePopup.Params();
			p.icon = LocaleControl.GetString(120701001);
			p.title = LocaleControl.GetString(120702001);
			p.message = 0.ToString("P", CultureInfo.InvariantCulture);
			p.btnOkText = LocaleControl.GetString(120804001);
			p.btnCancelText = LocaleControl.GetString(120704001);
			// The popup polls this; it shows the latest value written by the download callback as
			// an invariant-culture percentage, so 0.25 displays as "25.00 %".
			p.progressCallback = (pop) => {
				pop.MessageString = this.downloadProgress.ToString("P", CultureInfo.InvariantCulture);
				return this.downloadProgress;
			};
			p.delayTime = 0;
			p.displayTerm = ViewControl.LoadingTipTerm;
			p.tip = () => { return ViewControl.GetLoadingTip(); };

			// On success the icon, title and message fields are rewritten, and backBtnIsOk is set,
			// on the same Params object that is handed to the popup; on failure the retry popup
			// opens.
			Ext.Async.CancellableSignal signal = AssetControl.DownloadMusic(md, (progress, isDone, isFailed) => {
				this.downloadProgress = progress;

				if (isDone) {
					if (isFailed) {
						OpenInstallFailedPopup(md);
					} else {
						p.icon = LocaleControl.GetString(120801001);
						p.title = LocaleControl.GetString(120802001);
						p.message = 1.0f.ToString("P0", CultureInfo.InvariantCulture);
						p.backBtnIsOk = true;
					}
				}
			});

			//-----

			ViewControl.OpenPopup("System/Popup_Gauge", p, (pop,btn) => {
				// OK shows the loading indicator through a one-unit Wait before reporting true;
				// cancel stops the download through its signal and reports false.
				if (btn.isOk) {
					LoadingIndicator.Active();
					Wait.Active(1, true, _=>{
						LoadingIndicator.Complete();
						this.Complete(true);
					});

				} else {
					Ext.Async.CancellableSignal.Cancel(signal);
					this.Complete(false);
				}
			});
		}

		private void OpenInstallFailedPopup(MusicControl.Data md) {
			Popup.Params p = new Popup.Params();
			p.icon = LocaleControl.GetString(120901001);
			p.title = LocaleControl.GetString(120902001);
			p.message = LocaleControl.GetString(120903001);
			p.btnOkText = LocaleControl.GetString(120904001);
			p.btnCancelText = LocaleControl.GetString(120904002);

			// Retry reopens the gauge popup, which starts a new download and resets the progress.
			ViewControl.OpenPopup("Popup_Gauge_Failed", p, (pop,btn) => {
				if (btn.isOk) {
					LoadingIndicator.Active();
					Wait.Active(1, true, _=>{
						LoadingIndicator.Complete();
						this.OpenInstallMusicPopup(md);
					});

				} else {
					this.Complete(false);
				}
			});
		}
	}
}
