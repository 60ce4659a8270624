using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Ext.Async;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client;

namespace com.quaretra.project.app.control
{
	/// <summary>
	/// 네트워크 제어.
	/// </summary>
	public static class NetworkControl
	{

		/// <summary> 상태 </summary>
		public enum STATE
		{
			/// <summary> 없음 </summary>
			None,
			/// <summary> 서버 주소 확인 </summary>
			CheckServerUrl,
			/// <summary> 서버 주소 확인 실패 </summary>
			CheckServerUrlFailed,
			/// <summary> 서버 주소 확인 예외 발생 </summary>
			CheckServerUrlExcept,
			/// <summary> 서버 상태 확인 </summary>
			CheckServerStatus,
			/// <summary> 서버 상태 확인 실패 </summary>
			CheckServerStatusFailed,
			/// <summary> 완료 </summary>
			Complete,
		}

		/// <summary> 서버 상태 확인 상태 </summary>
		public enum SERVER_STATE
		{
			Unknwon,
			Online,
			Maintenance,
			TimeOut,
			Updated,
			Error,
			Failed,
		}


		private const string CLASSNAME = "NetworkControl";

		/// <summary> 여부 </summary>
		public static bool IsOpened
		{ 
			get; private set;
		}
		/// <summary> 상태 </summary>
		public static STATE State
		{
			get; private set;
		}
		/// <summary> 완료 여부 </summary>
		public static bool IsDone
		{
			get; private set;
		}
		/// <summary> 정상화 여부 </summary>
		public static bool IsValid
		{
			get { return (STATE.Complete == State); }
		}
		/// <summary> 이용 약관 등록 여부 </summary>
		public static bool IsTermsAndPolicy
		{
			set { PlayerPrefs.SetInt("vrraveawerbawawve", value ? 1 : 0); }
			// Stored as 1 or 0. An absent key reads as not agreed.
			get { return (1 == PlayerPrefs.GetInt("vrraveawerbawawve", 0)); }
		}

		public static float TimeSyncCheckRange = 10f;

		private static Coroutine Co_ = null;

		/// <see cref="ServerInfo"/>
		private class ServerInfo
		{

			public string api = null;
			public string notice = null;
			public int? sn = null;

		}

		//%FUNC: Open
		/// <summary> 오픈 </summary>
		public static void Open()
		{
			// Closing first makes a repeated Open reset state and drop any running coroutine.
			Close();
			IsOpened = true;

			Client.instance.stopAll();
			if(Client.instance.isPaused) { Client.instance.pause(false); }
			Client.NetworkHandler.updateDisposeEnabled = true;
			//실행 시 로그인 세션 체크를 해야 하기 때문에 네트워크 모듈이 올라가면 바로 초기화한다.
			LoginControl.Open();
			ApiExceptControl.Open();

			Co_ = CoroutineTaskManager.AddTask(OnOpen(new CancellableSignal(null, null, 1)));
		}

		//%FUNC: Close
		/// <summary> 클로즈 </summary>
		public static void Close()
		{
			// Does nothing when not opened, so calling it twice is harmless.
			if(IsOpened)
			{
				IsOpened = false;
				State = STATE.None;
				IsDone = false;
				if(Co_ != null) { CoroutineTaskManager.RemoveTask(Co_); Co_ = null; }

				TimeControl.Close();
				UserControl.Close();
				ApiExceptControl.Close();
				// Reset so the next OnOpen waits for a fresh status.
				ServerState = SERVER_STATE.Unknwon;
				NeedUpdateTimeControl = false;

				Client.instance.stopAll();

			}
		}

		// %FUNC: OnOpen
		private static IEnumerator OnOpen(CancellableSignal signal)
		{
			State = STATE.CheckServerUrl;
			CheckServerUrl();
			// Every outcome of the loader callback sets Client.endpoint, including the "error" and
			// "except" sentinels, so this wait also ends when the load fails.
			do { yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; } } while (!ServerUrlChecked);
			if (CancellableSignal.IsCanceled(signal)) { yield break; }

			State = STATE.CheckServerStatus;
			CheckServerStatus();
			// A canceled handle puts ServerState back to Unknwon, so this loop then waits until
			// the signal is canceled.
			do { yield return 0; if (CancellableSignal.IsCanceled(signal)) { yield break; } } while (SERVER_STATE.Unknwon == ServerState);
			if (CancellableSignal.IsCanceled(signal)) { yield break; }
			IsDone = true;
			// Cleared so a later Close doesn't try to remove a finished task.
			Co_ = null;
		}


		#region ServerUrlCheck
		/// <summary> 서버 주소 확인 여부 </summary>
		public static bool ServerUrlChecked
		{
			get{ return(false == string.IsNullOrEmpty(Client.endpoint)); }
		}
		/// <summary> 서버 주소 확인 실패 오류 메시지 </summary>
		public static string ServerUrlCheckError
		{ 
			get; private set;
		}
		/// <summary> 서버 주소 확인 실패 예외 </summary>
		public static Exception ServerUrlCheckExcept
		{ 
			get; private set;
		}
		/// <summary> 서버 주소 리다이렉트 모드 여부 </summary>
		public static bool ServerUrlRedirectMode
		{ 
			get; private set;
		}
		/// <summary> 서버 선택 기능 셋업 </summary>
		private static void SetupSelectableServerRedirection()
		{ 
			VersionControl.IsRedirectedServerDatas = true;
			VersionControl.RedirectedServerType = (VersionControl.SERVER_TYPE)ServerSetManager.serverValue;
			VersionControl.IsDisplayServerDatas = true;
			VersionControl.DisplayServerType = (VersionControl.SERVER_TYPE)ServerSetManager.serverValue;

		}

		// %FUNC: CheckServerUrl
		private static string musicRankingAddress = string.Empty;
		private static StringBuilder musicRankingAddressStringBuilder = new StringBuilder(1024);

		private static void CheckServerUrl()
		{
			// Cleared so ServerUrlChecked stays false until the loader callback writes a real
			// address or a sentinel.
			Client.endpoint = null;

			ServerUrlCheckError = null;
			ServerUrlCheckExcept = null;
			ServerUrlRedirectMode = false;


			//리얼 서버에서는 ServerSet 을 막는다.
			if(VersionControl.IsSelectableServer)
			{
				// -1 means no server has been picked yet. Register the five choices as 0 to 4,
				// then continue from the popup's Init callback. The early return keeps Step2 from
				// running twice.
				if(-1 == ServerSetManager.serverValue)
				{
					ServerSetManager.AddServerSet(VersionControl.ServerCodeMap[VersionControl.SERVER_TYPE.Dev], 0);
					ServerSetManager.AddServerSet(VersionControl.ServerCodeMap[VersionControl.SERVER_TYPE.Qa], 1);
					ServerSetManager.AddServerSet(VersionControl.ServerCodeMap[VersionControl.SERVER_TYPE.QaBeta], 2);
					ServerSetManager.AddServerSet(VersionControl.ServerCodeMap[VersionControl.SERVER_TYPE.Review], 3);
					ServerSetManager.AddServerSet(VersionControl.ServerCodeMap[VersionControl.SERVER_TYPE.Real], 4);
					ViewControl.OpenSeverPopup((server, serverUrl, rankingUrl, checkInfo) =>
					{
						ServerSetManager.Init(server, serverUrl, rankingUrl, checkInfo, () =>
						{
							SetupSelectableServerRedirection();
							CheckServerUrl_Step2();
						});
					});
					return;
				}
				else
				{
					SetupSelectableServerRedirection();
				}
			}
			
			CheckServerUrl_Step2();
		}

		private static void CheckServerUrl_Step2()
		{
			StringBuilder _STRBLD = new StringBuilder(128);

			_STRBLD.Append(@"http://storage.example/app/version/");
			if(VersionControl.ServerType != VersionControl.SERVER_TYPE.Real)
			{
				_STRBLD.Append(VersionControl.ServerCode).Append(@"/");
			}
			// The current Unix time in ms makes each request URL different. Non-Real servers add
			// their server code as a path segment.
			SetVControlServerAddress(_STRBLD.Append(VersionControl.VersionString).Append(@".txt?t=").Append(DateTime.UtcNow.DateTimeToUnixTimeMs()).ToString());
		
		}

		// %FUNC: GetMusicRankingAddress
		/// <summary>음악 랭킹 서버 주소 얻기.</summary>
		/// <param name = "musicCode">곡 코드</param>
		/// <param name = "isSummary">요약 모드 여부</param>
		public static string GetMusicRankingAddress(short musicCode, bool isSummary)
		{
			StringBuilder addr = musicRankingAddressStringBuilder;
			// Cut the shared builder back to the base address stored at load time, dropping the
			// previous suffix. With a 20-character base, each call restarts at length 20 before
			// appending the code and the suffix.
			addr.Length = musicRankingAddress.Length;
			return addr.Append(musicCode).Append(isSummary ? @"/latest_first.json" : @"/latest.json").Append(@"?t=").Append(TimeControl.CurrentTimeMs).ToString();
		}


		private static void SetVControlServerAddress(string serverTextUrl)
		{
			WWWFile.LoadFrom_Location(WWWFile.TYPE.Txt, WWWFile.Location.CreateNet(serverTextUrl, true), 0, WWWFile.ORDER.CHECK_FIRST_RAM_DATA, (ret) =>
			{
				if(ret.Value.IsSucceed)
				{
					try
					{
						var data = ret.Value.Ascii;
						// Fields are comma-separated: [0] api host, [1] terms version, [2] ranking
						// base, [3] integer flag. Trailing fields may be missing and then take
						// defaults.
						var versionDatas = data.Split(',');
						var finalUrl = string.Empty;
						if(versionDatas[0].Contains(@"http://") || versionDatas[0].Contains(@"https://"))
						{
							finalUrl = string.Format(@"{0}", versionDatas[0]);
						}
						else
						{
							finalUrl = string.Format(@"http://{0}", versionDatas[0]);
						}


						if(VersionControl.IsSelectableServer && ServerSetManager.IgnoreServerMaintenance == 1)   // 리얼서버가 포트를 달리 사용함(서버 점검 체크를 받지 않고 무조건 실행)
						{                                                                                        // 8001
							finalUrl = finalUrl.Replace(@".com/", @".com:8001");
						}

						if (!string.IsNullOrEmpty(ServerSetManager.serverCustomApiURL))
						{
							//유저 지정 서버 주소 >> 유저가 개발자 설정에서 입력한다.(릴리즈 바이너리에서는 작동하지 않음)
							Client.endpoint = ServerSetManager.serverCustomApiURL;
						}
						else
						{
							Client.endpoint = finalUrl;
						}

                        //약관 변경되면 다시 동의 해야 하도록, 체크
                        int termsStoredVersion = PlayerPrefs.GetInt("TermsVersion", -1);

						int termsNewVersion;
						if (versionDatas.Length < 2 || !int.TryParse(versionDatas[1], out termsNewVersion))
						{
							termsNewVersion = -1;
						}

						// A field that is missing or can't be parsed stores -1, which clears
						// consent again on every later load until a parsable version arrives.
						if (termsStoredVersion == -1 || termsStoredVersion != termsNewVersion)
						{
							IsTermsAndPolicy = false;
							PlayerPrefs.SetInt("TermsVersion", termsNewVersion);
						}

						// 서버에서 음악 랭킹 주소를 가져옴
						string serverMusicRankingAddress;
						if (versionDatas.Length < 3 || string.IsNullOrEmpty(serverMusicRankingAddress = versionDatas[2]))
						{
							serverMusicRankingAddress = string.Empty;
						}

						if (!string.IsNullOrEmpty(ServerSetManager.serverCustomMusicRankingURL))
						{
							// 유저 지정 음악 랭킹 주소 >> 유저가 개발자 설정에서 입력한다.(릴리즈 바이너리에서는 작동하지 않음)
							musicRankingAddress = ServerSetManager.serverCustomMusicRankingURL;
						}
						else
						{
							musicRankingAddress = serverMusicRankingAddress;
						}

						musicRankingAddressStringBuilder.Length = 0;
						musicRankingAddressStringBuilder.Append(musicRankingAddress);

						// 서버에서 현재 API 풀링 데이터 암호화 여부 / 통신 암호화 설정 값을 가져옴
						int isApiPullDataEncodedInt;
						if (versionDatas.Length < 4 || !int.TryParse(versionDatas[3], out isApiPullDataEncodedInt))
						{
							isApiPullDataEncodedInt = 0;
						}

						// Any nonzero value gives true, and a missing or unparsable field gives
						// false.
						Client.isDecrypted = Convert.ToBoolean(isApiPullDataEncodedInt);
					}
					catch(Exception EXCEPT)
					{
						Client.endpoint = @"except";
						ServerUrlCheckError = @"except";
						ServerUrlCheckExcept = EXCEPT;
						State = STATE.CheckServerUrlExcept;
					}
				}
				else
				{
					Client.endpoint = @"error";
					ServerUrlCheckError = ret.Value.Error;
					ServerUrlCheckExcept = ret.Value.Except;
					State = STATE.CheckServerUrlFailed;
				}
			});
		}
		#endregion

		#region ServerStatus
		/// <summary> 서버 상태 </summary>
		public static SERVER_STATE ServerState
		{
			get; private set;
		}
		/// <summary> 서버 오류 코드 </summary>
		public static int ServerStateErrCode
		{
			get; private set;
		}
		/// <summary> 서버 상태코드 </summary>
		public static string ServerStateErrHttpStatus
		{
			get; private set;
		}

		private static void CheckServerStatus()
		{
			// Only the load-failure sentinel skips the time request. The "except" sentinel still
			// reaches TimeControl.Open.
			if(@"error" == Client.endpoint)
			{
				ServerState = SERVER_STATE.Failed;
				ServerStateErrHttpStatus = @"vc not found";
				return;
			}

			ServerState = SERVER_STATE.Unknwon;
			TimeControl.Open(handle =>
			{
				// Only success reaches Complete, which is what IsValid reports.
				State = (handle.isSucceed ? STATE.Complete : STATE.CheckServerStatusFailed);
				if(handle.isSucceed) { ServerState = SERVER_STATE.Online; }
				else if(handle.isCanceled) { ServerState = SERVER_STATE.Unknwon; }
				else if(handle.isFailed)
				{
					ServerStateErrCode = handle.code;
					Debug.LogWarning(string.Format(@"ERROR:{0}", handle));
					if(Client.NetworkHandler.STATUS.FailedHttp == handle.status)
					{
						ServerState = SERVER_STATE.Maintenance;
						ServerStateErrHttpStatus = handle.httpErrorStatus;
					}
					else if(Client.NetworkHandler.STATUS.FailedTimeout == handle.status) { ServerState = SERVER_STATE.TimeOut; }
					else if(-2003 == handle.code)
					{ ServerState = SERVER_STATE.Updated; }
					else
					{
						ServerState = SERVER_STATE.Error;
						ServerStateErrCode = handle.code;
					}
				}
				else { ServerState = SERVER_STATE.Unknwon; }
			});
		}
		#endregion

		// %FUNC: Update
		/// <summary> 업데이트 </summary>
		public static void Update()
		{
			Client.NetworkHandler.updateDispose();
		}

		public static bool NeedUpdateTimeControl = false;

		/// <summary>시간 동기화 확인 체크 </summary>
		/// <returns>true 면 동기화 시도 중. false면 동기화가 끊어진게 아님.</returns>
		public static bool CheckTimeSync()
		{
			if (!IsOpened)
				return false;
			
			// Gap in seconds between synced time and system time. For example, a gap of 12 exceeds
			// the default range of 10.
			float timeR = Mathf.Abs((float)(TimeControl.RealTime - TimeControl.RealTimeBySystem).TotalSeconds);
			if (TimeSyncCheckRange < timeR || NeedUpdateTimeControl)
			{
				// These scenes only set the flag, so the refresh happens on the next check made
				// outside them.
				if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame || SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading ||
					SceneControl.SceneId == SceneControl.SCENE_TYPE.Entry)
				{
					NeedUpdateTimeControl = true;
					return false;
				}
				else if (LoginControl.IsLogined)
				{
					SceneControl.AppSuspend();
					view.LoadingIndicator.ActiveTwo();
					TimeControl.Refresh((handler) =>
						{
							// The flag stays set on failure, so the next check tries again. Resume
							// and CompleteTwo run either way, pairing with the suspend above.
							if (handler.isSucceed)
								NeedUpdateTimeControl = false;

							SceneControl.AppResume();
							view.LoadingIndicator.CompleteTwo();
						}, false);
					return true;
					
				}
				else
				{
					NeedUpdateTimeControl = true;
					return false;
				}
			}

			return false;
		}
	}
}
