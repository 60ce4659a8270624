using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Ext.Unity3D.Cdn;
using com.quaretra.project.app.util;
using com.quaretra.project.app.view;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.scene
{
	/// <summary>
	/// Title flow as a chain of states: network check, language, intro, terms, asset loading, then
	/// main, new game, login or auto login, and finally the next scene.
	/// </summary>
	public class TitleScene : Scene
	{
		public enum STATE
		{
			NetworkStatusCheck,	// 네트워크 상태 확인
			SelectLanguage,		// 언어 선택
			Intro,				// 인트로(Logo + Movie)
			TermsAndPolicy,		// 서비스 이용 약관
			Loading,			// 로딩중
			LoadingDone,		// 로딩 완료
			Main,				// 메인 화면
			CreateUser,			// 캐릭터 생성
			NewGame,			// 신규 시작
			Login,				// 로그인
			AutoLogin,			// 자동 로그인
			NextScene,			// 다음 씬 열기
		}

		private TitleView		sceneView;				// 화면 컨트롤

		private string			versionString;			// 버전 문자열
		private bool			isRetry;				// 네트워크 재시도 여부
		private int				termsPage;				// 현재 약관 동의 단계
		private AssetControl.STATE	loadingState;		// 로딩 상태
		private bool			isDoneReadProductInfos;	// 상점 상품 정보 조회 완료 여부
		private bool			isOpenTryDownloadPopup;	// 데이터 Try 경고 팝업 오픈 여부

		/// @brief 생성자
		public TitleScene () {}

		/// @brief 씬 오픈되었을 때
		protected override void OnOpen ()
		{
			// 기본 정보 초기화
			GameControl.LeagueMode = GameControl.LEAGUE_TYPE.Weekly;

			// 배경음악 재생
			BgmPlayer.PlaySingle (AssetControl.BGM_MAIN, true, 0.7f, true, true);

			// 슬립 무시
			SleepTimeoutWrapper.SetNeverSleep ();

			// 화면 컨트롤 확보
			sceneView = (TitleView)this.SceneViewComponent;

			// 문구 설정
			sceneView.DownloadWaitText.text = LocaleControl.GetString (101);
			sceneView.DownloadText.text = LocaleControl.GetString (102);
			sceneView.UpdatingText.text = LocaleControl.GetString (104);
			sceneView.LoadingText.text = LocaleControl.GetString (103);

			// 버전
			versionString = VersionControl.VersionStringDistribution;

			// 상태 시작
			SetStateNetworkStatusCheck ();
		}

		/// @brief 씬 닫혔을 때
		protected override void OnClose ()
		{
			sceneView = null;

			SceneControl.IsUpdateGC = true;
		}

		/// @brief 백버튼
		protected override void OnBack ()
		{
			ViewControl.OpenExitPopup ();
		}

		/// @brief 상태: 네트워크 상태 확인
		private void SetStateNetworkStatusCheck ()
		{
			// Re-entered after every retry wait, so each pass rechecks the network from the start.
			SetState (STATE.NetworkStatusCheck);

			// 네트워크 및 서버 상태가 정상인지 확인
			if (NetworkControl.IsValid)
			{
				// 계정 정보가 없거나 로그인이 만료됨
				if (!LoginControl.IsAccountExists || !LoginControl.IsLoginAvailable)
				{
					SetStateSelectLanguage ();
				}
				else
				{
					SetStateIntro ();
				}
			}
			// 네트워크 연결 끊김
			else if ((Application.internetReachability == NetworkReachability.NotReachable) || isRetry)
			{
				ViewControl.OpenNetworkNotConnectedPopup ((Popup pop, Popup.Result btn) =>
				{
					if (btn.isOk)
					{
						NetworkControl.Open ();

						LoadingIndicator.Active ();
						Wait.Active (1f, true, (Wait.Data _) =>
						{
							// Cleared before rechecking so a user-requested retry gets one more
							// silent attempt before the popup returns.
							isRetry = false;
							LoadingIndicator.Complete ();
							SetStateNetworkStatusCheck ();
						});
					}
					else
					{
						Application.Quit ();
					}
				});
			}
			// 서버 오류
			else
			{
				switch (NetworkControl.ServerState)
				{
					// 점검 중
					case NetworkControl.SERVER_STATE.Maintenance:
						SetMaintenanceNoticeURL ();
						break;
					// HTTP 통신오류
					case NetworkControl.SERVER_STATE.Failed:
						ViewControl.OpenHttpIrreducibleErrorPopup (NetworkControl.ServerStateErrHttpStatus, (Popup pop, Popup.Result btn) => 
						{
							SystemControl.Reset ();
						});
						break;
					// 타임아웃
					case NetworkControl.SERVER_STATE.TimeOut:
					// 통신 오류
					case NetworkControl.SERVER_STATE.Error:
						ViewControl.OpenNetworkIrreducibleFailedPopup (NetworkControl.ServerStateErrCode, (Popup pop, Popup.Result btn) =>
						{
							SystemControl.Reset ();
						});
						break;
					// 클라이언트 버전업 필요	
					case NetworkControl.SERVER_STATE.Updated:
						ViewControl.OpenClientUpdatedPopup ();
						break;
					// 알 수 없는 오류
					case NetworkControl.SERVER_STATE.Unknwon:
						ViewControl.OpenDebugPopup ("CLIENT ERROR", "SERVER_STATE.Unknwon", "Title Scene", (Popup pop, Popup.Result btn) => 
						{
							SystemControl.Reset ();
						});
						break;
					default:
						LoadingIndicator.Active ();
						Wait.Active (1f, true, (Wait.Data _) =>
						{
							// Set so the next failed pass shows the not-connected popup rather
							// than looping on one-second waits.
							isRetry = true;
							LoadingIndicator.Complete ();
							SetStateNetworkStatusCheck ();
						});
						break;
				}
			}
		}

		/// @brief 점검 공지 사항 보여주기
		private void SetMaintenanceNoticeURL ()
		{
			// Tried in order: version-specific notice, common notice with the app tag, common
			// notice without it. The first that loads is shown.
			var noticeURLs = new List<string> ();

			var tmpAPP = "a";

			string language;
			if (!LoginControl.IsAccountExists || !LoginControl.IsLoginAvailable)
			{
				// No account or expired login means the language is unknown, so the notice name
				// uses "none".
				language = "none";
			}
			else
			{
				language = (LocaleControl.LanguageBuiltInType == com.quaretra.project.client.model.type.Language.koKR) ? "kr" : "en";
			}

			var sb = new StringBuilder ();
			sb.Append ("http://notice.example/MaintenanceNotice/");

			// Each later URL truncates back to this length to reuse the shared prefix.
			var basePart = sb.Length;

			// 긴급 점검 공지 사항
			sb.Append (VersionControl.VersionString).Append (".").Append (tmpAPP).Append (".").Append (language).Append (".notice.html");
			noticeURLs.Add (sb.ToString ());

			// 일반 점검 공지 사항
			sb.Length = basePart;
			sb.Append ("common").Append (".").Append (tmpAPP).Append (".").Append (language).Append (".notice.html");
			noticeURLs.Add (sb.ToString ());

			// 기본 점검 공지 사항
			sb.Length = basePart;
			sb.Append ("common").Append (".").Append (language).Append (".notice.html");
			noticeURLs.Add (sb.ToString ());

			CoroutineTaskManager.AddTask (OpenServerMainternanceView (noticeURLs.ToArray ()));
		}

		/// @brief 점검 화면 오픈
		/// @param noticeURLs 공지 사항 링크 목록
		private IEnumerator OpenServerMainternanceView (string[] noticeURLs)
		{
			// A URL that loads without error ends the coroutine; the popup below only appears when
			// every URL fails.
			for (var i=0; i<noticeURLs.Length; i++)
			{
				var www = new WWW (noticeURLs[i]);
				yield return www;

				if (string.IsNullOrEmpty (www.error))
				{
					Webview.WebviewManager.Show (noticeURLs[i], () =>
					{
						SystemControl.Quit ();
					});
					yield break;
				}
			}

			// 웹뷰 실패 시 일반 팝업
			ViewControl.OpenServerMainternancePopup ((Popup pop, Popup.Result btn) =>
			{
				SystemControl.Quit ();
			});
		}

		/// @brief 상태: 언어 선택
		private void SetStateSelectLanguage ()
		{
			SetState (STATE.SelectLanguage);

			TrackingControl.FirstTimeExperience ("SelectLanguage");

			var param = new LanguagePopup.Params ();
			param.icon = LocaleControl.GetString (40801001);
			param.title = LocaleControl.GetString (40802001);
			param.message = LocaleControl.GetString (40803001);
			param.btnOkText = LocaleControl.GetString (40804001);
			param.backBtnLock = true;
			param.language = -1;
			param.updateCallback = (LanguagePopup pop, short language) =>
			{
				SoundFx.Play (AssetControl.SOUND_SELECT);
				var newMessage = LocaleControl.GetStringWantlang (40803001, language);
				pop.Refresh (language, newMessage);
			};

			ViewControl.OpenPopup ("Custom/Popup_Language", param, (Popup pop, Popup.Result btn) =>
			{
				if (btn.isOk)
				{
					var result = (LanguagePopup.Result)btn;

					if (result.isChanged)
					{
						LocaleControl.LanguageCode = result.language;
					}

					TrackingControl.SetTargetingData ("Language", LocaleControl.LanguageCode);
					SetStateIntro ();
				}
			});
		}

		/// @brief 상태: 인트로
		private void SetStateIntro ()
		{
			SetState (STATE.Intro);

			// 기 로그인 완료시 바로 다음
			if (LoginControl.IsLogined && LoginControl.ResetCard)
			{
				SetStateNewGame ();
				return;
			}

			// 엠블럼 목록
			var count = EmblemInfo.OrderList.Count;
			var dpList = new List<WWWFile.DownloadPath> (count);
			// Starts the emblem order at a random offset and wraps. Example: count 4, rand 2 gives
			// indices 2, 3, 0, 1. With count 0 the list stays empty.
			var rand = UnityEngine.Random.Range (0, count);
			for (var i=0; i<count; i++)
			{
				var index = (rand+i) % count;
				dpList.Add (EmblemInfo.OrderList[index].DownloadPath);
			}

			// 인트로
			sceneView.ShowIntro (dpList);

			// 완료 시 다음
			AddStateTask (() =>
			{
				if (sceneView.IsIntroAnimCompleted)
				{
					SetStateTermsAndPolicy ();
				}
			});
		}

		/// @brief 상태: 서비스 이용 약관
		private void SetStateTermsAndPolicy ()
		{
			SetState (STATE.TermsAndPolicy);

			TrackingControl.FirstTimeExperience ("TermsAndPolicy");

			// 이미 동의했다면 패스
			if (NetworkControl.IsTermsAndPolicy)
			{
				SetStateLoading ();
				return;
			}

			var termsTexts = new string[] { LocaleControl.GetString (200103004), LocaleControl.GetString (200103008) };
			var termsUrls = new string[] { LocaleControl.GetString (200103005), LocaleControl.GetString (200103009) };
			var termsCheckSprites = new string[] { LocaleControl.GetString (200103006), LocaleControl.GetString (200103010) };
			var termsUncheckSprites = new string[] { LocaleControl.GetString (200103007), LocaleControl.GetString (200103011) };

			// 첫번째 단계
			termsPage = 0;
			sceneView.ShowTerms (termsTexts[termsPage], termsCheckSprites[termsPage], termsUncheckSprites[termsPage]);

			// 이벤트 바인딩
			if (sceneView.FindEvent<TitleView.EVENT> (TitleView.EVENT.CheckTerms) == null)
			{
				System.Action<int, object> onTermsEvent = (int evt, object arg) =>
				{
					SoundFx.Play (AssetControl.SOUND_SELECT);

					switch (evt)
					{
						// 약관 보기
						case (int)TitleView.EVENT.LinkTerms:
							ViewControl.OpenWebBrowser (termsUrls[termsPage], 1f);
							break;
						// 체크 & 해제
						case (int)TitleView.EVENT.CheckTerms:
						case (int)TitleView.EVENT.UncheckTerms:
							break;
						// 동의
						case (int)TitleView.EVENT.AgreeTerms:
							termsPage += 1;

							// 다음 단계 약관
							if (termsPage < 2)
							{
								sceneView.ShowTerms (termsTexts[termsPage], termsCheckSprites[termsPage], termsUncheckSprites[termsPage]);
							}
							// 다음 단계 인트로
							else
							{
								sceneView.HideTerms ();
								// Only the agree that brings termsPage to exactly 2 stores consent
								// and starts loading; further agree events only hide the terms.
								if (termsPage < 3)
								{
									NetworkControl.IsTermsAndPolicy = true;
									SetStateLoading ();
								}
							}
							break;
					}
				};

				sceneView.BindEvent (TitleView.EVENT.LinkTerms, onTermsEvent);
				sceneView.BindEvent (TitleView.EVENT.CheckTerms, onTermsEvent);
				sceneView.BindEvent (TitleView.EVENT.UncheckTerms, onTermsEvent);
				sceneView.BindEvent (TitleView.EVENT.AgreeTerms, onTermsEvent);
			}
		}

		/// @brief 상태: 로딩
		private void SetStateLoading ()
		{
			SetState (STATE.Loading);

			TrackingControl.FirstTimeExperience ("Loading");

			sceneView.ShowVersion (versionString);
			// An installed asset version of 0 means nothing is installed yet, so the screen shows
			// Download instead of Loading.
			sceneView.ShowLoading ((AssetControl.InstalledAssetVersion == 0) ? TitleView.LOADING_TYPE.Download : TitleView.LOADING_TYPE.Loading);
			sceneView.StartLoadingGauge ();

			sceneView.Tip.Setup (0f, ViewControl.LoadingTipTerm, () => ViewControl.GetLoadingTip());

			// Reset so the state switch below treats the first observed AssetControl state as a
			// change.
			loadingState = AssetControl.STATE.None;
			isDoneReadProductInfos = false;
			isOpenTryDownloadPopup = false;

			AssetControl.Open (!NetworkReachability.ReachableViaLocalAreaNetwork.Equals (Application.internetReachability));

			// 완료 시 다음
			AddStateTask (() =>
			{
				// Example: Progress 0.5 shows 0.4875; the 0.25 is added only after product infos
				// have been read.
				sceneView.UpdateLoadingGauge (AssetControl.Progress * 0.975f + (isDoneReadProductInfos ? 0.25f : 0f));

				CheckTryDownload ();

				// 상태 체크
				if (loadingState != AssetControl.State)
				{
					loadingState = AssetControl.State;

					switch (AssetControl.State)
					{
						// 아직 초기화 되지 않음.
						case AssetControl.STATE.None:
							// nop.
							break;
						// 네트워크 상태 및 업데이트 확인 중.
						case AssetControl.STATE.Network:
							// nop.
							break;
						// 패키지 경로 생성 완료.
						case AssetControl.STATE.OpenStorage:
							if ((0 != AssetControl.InstalledAssetVersion) && AssetControl.IsUpdating)
							{
								sceneView.ShowLoading (TitleView.LOADING_TYPE.Updating);
							}
							break;
						// 패키지 목록 확인 완료.
						case AssetControl.STATE.OpenContents:
							// nop.
							break;
						// 패키지 다운로드 시작.
						case AssetControl.STATE.Download:
							// nop.
							break;
						// 모든 오픈 작업이 완료됨.
						case AssetControl.STATE.Done:
							StoreControl.StartReadProductInfos (StoreControl.ReadProductTimeout, (StoreControl.READ_PRODUCT_INFOS_RESULT ret) =>
							{
								isDoneReadProductInfos = true;
								// 다음 단계 이동.
								Wait.Active (0.5f, false, (Wait.Data _) =>
								{
									sceneView.HideLoading ();
									sceneView.Tip.Stop ();
									
									SetStateLoadingDone ();
								});
							});
							break;
						// 오류 발생. AssetControl.Error 값 확인.
						// 오류가 발생했더라도 다시 AssetControl.Open을 호출하면 다시 처리를 진행할 수도 있다.
						// AssetControl.Open 재호출 시 오류 클리어됨.
						case AssetControl.STATE.Except:
							ViewControl.OpenDownloadFailedPopup ((Popup pop, Popup.Result btn) =>
							{
								if (btn.isOk)
								{
									// Retry re-enters Loading, which resets the tracked state and
									// calls AssetControl.Open again.
									if (LoadingIndicator.IsActive)
									{
										LoadingIndicator.Complete ();
									}
									SetStateLoading ();
									LocaleControl.Open ();
								}
								else
								{
									SystemControl.Reset ();
								}
							});
							break;
						// 클라이언트 버전이 맞지 않아 업데이트 필요함.
						case AssetControl.STATE.UpdatedClientVersion:
							ViewControl.OpenClientUpdatedPopup ();
							break;
					}
				}
			});
		}

		/// @brief Try 다운로드 체크
		private void CheckTryDownload ()
		{
			// Prevents stacking warning popups while one is still open; the popup clears the flag
			// on close so the check can prompt again.
			if (isOpenTryDownloadPopup)
			{
				return;
			}

			if (AssetControl.IsRequireTryDownload && AssetControl.IsDownloading)
			{
				// 데이터 망이면,
				if (!NetworkReachability.ReachableViaLocalAreaNetwork.Equals (Application.internetReachability))
				{
					if (!isOpenTryDownloadPopup)
					{
						isOpenTryDownloadPopup = true;
						ViewControl.OpenDownloadByDataWarningPopup_WithSetupWifi ((Popup pop, Popup.Result btn) =>
						{
							isOpenTryDownloadPopup = false;
							if (btn.isOk)
							{
								AssetControl.TryDownload ();
							}
							else
							{
								SystemControl.Quit ();
							}
						});
					}
				}
				// 와이파이 망이면,
				else
				{
					// On local area network the download is retried without asking.
					AssetControl.TryDownload ();
				}
			}
		}

		/// @brief 상태: 로딩 완료됨
		private void SetStateLoadingDone ()
		{
			SetState (STATE.LoadingDone);

			SceneControl.IsEnableBackButton = true;

			// 계정 정보나 로그인 정보가 없는 경우 메인
			if (!LoginControl.IsAccountExists || !LoginControl.IsLoginAvailable)
			{
				SetStateMain ();
			}
			// 계정 정보 및 로그인 정보 정상
			else
			{
				// 로그인된 상태
				if (LoginControl.IsLogined)
				{
					SetStateNextScene ();
				}
				// 로그인 정보만 있는 상태
				else
				{
					SetStateAutoLogin ();
				}
			}
		}

		/// @brief 상태: 메인
		private void SetStateMain ()
		{
			SetState (STATE.Main);

			TrackingControl.FirstTimeExperience ("Title");

			// 배경 화면
			sceneView.ShowMain ();

			// 엠블럼 목록
			if (!sceneView.IsShowTitleIntro)
			{
				var count = EmblemInfo.OrderList.Count;
				var dpList = new List<WWWFile.DownloadPath> (count);
				for (var i=0; i<count; i++)
				{
					dpList.Add (EmblemInfo.OrderList[i].DownloadPath);
				}
				sceneView.ShowIntro (dpList);
			}

			if (sceneView.IsShowVersion)
			{
				sceneView.ShowVersion (versionString);
			}

			// 이벤트 바인딩
			if (sceneView.FindEvent<TitleView.EVENT> (TitleView.EVENT.NewGame) == null)
			{
				// 새로시작
				sceneView.BindEvent (TitleView.EVENT.NewGame, (int evt, object go) =>
				{
					SoundFx.Play (AssetControl.SOUND_SELECT);
					SetStateNewGame ();
				});
				// 기존 플레이어 로그인
				sceneView.BindEvent (TitleView.EVENT.Login, (int evt, object go) =>
				{
					SoundFx.Play (AssetControl.SOUND_DECIDE);
					SetStateLogin ();
				});
			}
		}

		/// @brief 상태: 캐릭터 생성함
		private void SetStateNewGame ()
		{
			SetState (STATE.NewGame);

			TrackingControl.FirstTimeExperience ("NewGame"); 

			CreateUserAssist.Open ((bool isOk) =>
			{
				if (isOk)
				{
					TrackingControl.FirstTimeExperience ("CreateNickname"); 
					
					sceneView.HideMain ();
					SetStateAutoLogin ();
				}
				else
				{
					SetStateMain ();
				}
			});
		}

		/// @brief 상태: 로그인
		private void SetStateLogin ()
		{
			SetState (STATE.Login);

			LoginAssist.OpenLogin (false, (bool isOk) =>
			{
				// 로그인 성공
				if (isOk)
				{
					TrackingControl.SetTargetingData ("Member", 1);	// 로그인함

					LoginControl.IgaworksMember = 1;
					ViewControl.IsEscapeTitle = true;

					TrackingControl.FirstTimeExperience ("Login"); 

					LoadingIndicator.Active ();

					// 다음 씬
					SceneControl.OpenScene (SceneControl.SCENE_TYPE.Lobby);
				}
			});
		}

		/// @brief 상태: 자동 로그인
		private void SetStateAutoLogin ()
		{
			SetState (STATE.AutoLogin);

			LoadingIndicator.Active ();

			LoginControl.LoginAuto (
				(API_RESULT result, List<ProvideControl.Data> list) =>
				{
					LoadingIndicator.Complete ();

					switch (result)
					{
						// 성공
						case API_RESULT.Ok:
							// Member 값 설정
							if (0 == LoginControl.Auth)
							{
								// 타이틀에서 회원으로 강제가 아니면 설정
								if (-1 == LoginControl.IgaworksMember)
								{
									TrackingControl.SetTargetingData ("Member", 0);	// 로그인 안함
									LoginControl.IgaworksMember = 0;
								}
							}
							else
							{
								if (1 != LoginControl.IgaworksMember)
								{
									TrackingControl.SetTargetingData ("Member", 1);	// 로그인함
									LoginControl.IgaworksMember = 1;
								}
							}

							if (null != list)
							{
								ProvideControl.Clear ();
								ProvideControl.AddRewards (list);

								var btnText = LocaleControl.GetString (30121001);
								var message = LocaleControl.GetString (30122001);
								var require = LocaleControl.GetString (30124001);	// 한번에 최대 50개까지 우편확인 가능합니다.
								ProvideControl.AddParams (new ProvideControl.Param (
									ProvideControl.TYPE.All, 
									btnText, 
									message, 
									require, 
									null, 
									false));

								ProvideControl.Open ((bool use) =>
								{
									SetStateNextScene ();
								});
							}
							else
							{
								SetStateNextScene ();
							}
							break;
						// 유저 정보가 없는 경우
						case API_RESULT.UserNotFound:
							SetStateNewGame ();
							break;
						// 구매 불가 오류 있음
						case API_RESULT.IapExcept:
							// The third argument becomes true once three or more incomplete
							// purchases have failed.
							LoginAssist.OpenIapRecoveryFaieldPopup ((isOk) =>
							{
								// 강제 로그인 거부
								if (!isOk)
								{
									LoginControl.ForceFinishIncompletePurchase = true;
								}
								
								// 재시작
								SystemControl.Reset ();
							}, 3 <= LoginControl.IncompletePurchaseFailedCount);
							break;
						// 캐릭터 생성 에러
						default:
							// Any other result drops the stored account and returns to Main so the
							// user can start again.
							LoginControl.ClearAccount ();
							SetStateMain ();
							break;
					}
				});
		}

		/// @brief 상태: 다음 씬 이동
		private void SetStateNextScene ()
		{
			SetState (STATE.NextScene);

			// 이어서 시작할 수 없음
			if (LoginControl.ResetCard)
			{
				SetStateNewGame ();
				return;
			}

			// 튜토리얼 이어서 시작
			if (!TutorialControl.PlayTutorialAutoSync ())
			{
				// 타이틀에 들어왔다 다시 돌아올 수 없음.
				ViewControl.IsEscapeTitle = true;

				LoadingIndicator.Active ();
				SetStateOpenScene (SceneControl.SCENE_TYPE.Lobby);
			}
		}
	}
}
