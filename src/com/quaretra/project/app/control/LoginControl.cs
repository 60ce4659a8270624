using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;

using com.quaretra.project.client.command;
using static com.quaretra.project.client.Client;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.control {
	/// <summary>
	/// Keeps account credentials in PlayerPrefs and runs sign-up, the chained login steps and
	/// credential changes.
	/// </summary>
	public static class LoginControl
	{

		/// <summary>
		/// 클래스명
		/// </summary>
		private const string CLASSNAME = "LoginControl";

		/// <summary>
		/// 비정상 로그인 카운트
		/// </summary>
		public static int GamePlayCount;

		#region 계정등록 기능

		public static int NicknameMinLength = 2;		/// 닉네임 최소 길이
		public static int NicknameMaxLength = 12;		/// 닉네임 최대 길이
		public static int PasswordMinLength = 6;		/// 비밀번호 최소 길이
		public static int PasswordMaxLength = 20;		/// 비밀번호 최대 길이

		/// <summary>
		/// 오픈여부
		/// </summary>
		public static bool IsOpened { get; private set; }
		private static bool CreateNow = false;
		public static bool CreNow
		{
			get { return CreateNow;  }
			set { CreateNow = value; }
		}
		
		/// <summary>
		/// 시작하기
		/// </summary>
		public static void Open()
		{
			Close();
			IsOpened = true;

			// Sound Update
			SetBgmSound ();
			SetEffectSound ();
		}

		/// <summary>
		/// 종료하기
		/// </summary>
		public static void Close()
		{
			if(IsOpened)
			{
				IsOpened = false;
			}
		}




		/// <summary>
		/// 구매이벤트 체크시간 (string)
		/// </summary>
		public static DateTime LastSendTime
		{
			get
			{
				string retval = UserControl.Prefs.GetString("last_send_time", "-1");
				// The value is stored as Unix milliseconds in text, with "-1" when never set. Text
				// that is not a number throws here.
				return long.Parse(retval).MsToDateTime();
			}
			set
			{
				// It is kept as a string because PlayerPrefs has no long type.
				long ms = value.DateTimeToUnixTimeMs();
				UserControl.Prefs.SetString("last_send_time", ms.ToString(), false);
			}
		}
		#endregion

		#region 유저 인증키 계정관련 기능

		/// <summary>
		/// 계정 등록
		/// </summary>
		public static void SetupAccount(AuthProvider auth, string accountCode, string accessToken)
		{
			// Each assignment writes straight to PlayerPrefs.
			Auth = auth;
			AccountCode = accountCode;
			LoginAccessToken = accessToken;
		}

		/// <summary>
		/// 계정 초기화
		/// </summary>
		public static void ClearAccount()
		{
			// The user session is closed before the stored credentials are wiped.
			UserControl.Close();
			TutorialControl.Step = TutorialStep.NONE;
			Auth = AuthProvider.TEMP;
			AccountCode = string.Empty;
			LoginAccessToken = string.Empty;
			ResetCard = false;
			AuthObjectId = 0;
			CreateNow = false;
			LoginProvideList = null;
		}

		/// <summary>
		/// 로그인정보 확인
		/// </summary>
		/// <value><c>true</c> if this instance is account exists; otherwise, <c>false</c>.</value>
		public static bool IsAccountExists
		{
			get
			{
				return !string.IsNullOrEmpty(AccountCode);
			}
		}
		
		/// <summary>
		/// 로그인정보 확인
		/// </summary>
		/// <value><c>true</c> if this instance is account exists; otherwise, <c>false</c>.</value>
		public static bool IsLoginAvailable
		{
			get
			{
				// 2014.12.22 카카오 인증 내보내고 Login 요청을 하면 로그인 인증 실패 콜백 후 인증정보를 초기화 했지만
				// 인증 초기화하기 전 Login api가 요청되기 전 카카오 웹 뷰로 넘어가 로그인이 됨으로
				// 로그인 인증 시도 후 로그인 실패가 아니라 팬텀로그인 실패가 됨. 

				// 파이어베이이스 계정에 AuthObjectId가 0이면 로그인 틱키고 훼까닥 자귀는 에러가 발생함.
				return !(0 == AuthObjectId);
			}
		}

		#region 로그인관련 정보 어디서 씀?
		/// <summary>
		/// 인증방식
		/// </summary>
		public static AuthProvider Auth
		{
			get { return (AuthProvider)PlayerPrefs.GetInt("adkjsad", 0);  }
			set { PlayerPrefs.SetInt("adkjsad", (int)value);			  }
		}

		/// <summary>
		/// 아이지워크스 멤버십
		/// </summary>
		public static int IgaworksMember 
		{
			get { return PlayerPrefs.GetInt("ynhklop", -1);	}
			set { PlayerPrefs.SetInt("ynhklop", value); }
		}

		/// <summary>
		/// 로그인 인증식별
		/// </summary>
		public static string AccountCode
		{
			get { return PlayerPrefs.GetString("vjckkjd", string.Empty); }
			set { PlayerPrefs.SetString("vjckkjd", value); }
		}

		/// <summary>
		/// 로그인 인증비밀번호
		/// </summary>
		public static string LoginAccessToken
		{
			get { return PlayerPrefs.GetString("675tgh", string.Empty); }
			set { PlayerPrefs.SetString("675tgh", value); }
		}

		/// <summary>
		/// 게스트 로컬로그인 비밀번호
		/// </summary>
		public static string LoginLoaclPassword
		{
			get { return PlayerPrefs.GetString("gaegfadfa", string.Empty);  }
			set { PlayerPrefs.SetString("gaegfadfa", value); }
		}

		/// <summary>
		/// 카드 리스트 초기화 여부
		/// </summary>
		public static bool ResetCard { get; set; }


		/// <summary>
		/// duplicate login check
		/// </summary>
		public static bool bDuplicateLogin
		{
			get { return (PlayerPrefs.GetInt("sfdghljkdupl", 0) == 1);  }
			set { PlayerPrefs.SetInt("sfdghljkdupl", value ? 1 : 0);  }
		}
		#endregion

		#region 로그인 상태 get set

		/// <summary>
		/// 게스트회원 여부
		/// </summary>
		public static bool IsGuestMember
		{
			get { return (Auth == AuthProvider.TEMP); }
		}

		/// <summary>
		/// 정식회원 여부
		/// </summary>
		public static bool IsRegularMember
		{
			get { return !(Auth == AuthProvider.TEMP); }
		}

		/// <summary>
		/// 로그인되어 있는지 체크
		/// </summary>
		public static bool IsLogined
		{
			get { return UserControl.IsOpened;	}
		}

		/// <summary>
		/// 오브젝트 아이디
		/// </summary>
		public static long AuthObjectId
		{
			// It is stored as a string because PlayerPrefs has no long type; a non-numeric value
			// throws on read.
			get { return long.Parse(PlayerPrefs.GetString("gsdkln23r8yu9", "0"));  }
			set { PlayerPrefs.SetString("gsdkln23r8yu9", value.ToString());	}
		}
		#endregion
		#endregion



		#region Sound Option

		/// <summary>
		/// Bgm Sound
		/// </summary>
		public static bool IsPlayBgmSound
		{
			get { return (PlayerPrefs.GetInt("dftkmvoiusso", 1) == 1); }
			set { PlayerPrefs.SetInt("dftkmvoiusso", value ? 1 : 0); }
		}

		/// <summary>
		/// Effect Sound
		/// </summary>
		public static bool IsPlayEffectSound
		{
			get { return (PlayerPrefs.GetInt("zswwlkmjvhdf", 1) == 1); }
			set { PlayerPrefs.SetInt("zswwlkmjvhdf", value ? 1 : 0); }
		}

		/// <summary>
		/// Sound 세팅하기
		/// </summary>
		public static void SetBgmSound()
		{
			BgmPlayer.IsBgmSound = (IsPlayBgmSound);
		}
		/// <summary>
		/// Sound 세팅하기
		/// </summary>
		public static void SetEffectSound()
		{
			BgmPlayer.IsEffectSound = (IsPlayEffectSound);
		}
		#endregion

		#region 회원가입/로그인
		/// <summary>
		/// 회원가입 요청
		/// </summary>
		/// <param name="skipStep">건너띄기 횟수 : 회원가입 성공시 반드시 0으로 설정</param>
		/// <param name="nickname">닉네임</param>
		/// <param name="languageCode">언어코드 : LocaleControl.LANGUAGE_CODE_???</param>
		/// <param name="callback">콜백함수</param>
		public static void SignUp(int skipStep, string nickname, short languageCode, Action<API_RESULT> callback) 
		{
			// 정식계장 회원가입 구간 1단계 : 계정 인증 추가
			if(0 < skipStep || IsAccountExists)
			{
				// 다음단계 처리
				SignUpStep2(skipStep, nickname, languageCode, callback);
			}
			else
			{
				// 계정 초기화
				ClearAccount();
				
				// 계정 인증 추가
				Account.createAuthentication((handle, authInfo)=> 
					{
						// Reached only when no account is stored and skipStep is 0. Otherwise
						// SignUp goes straight to step 2 with the stored credentials.
						if(handle.isSucceed)
						{
							// The credentials must be stored before step 2, because SignUpStep2
							// reads Auth, AccountCode and LoginAccessToken back from PlayerPrefs.
							SetupAccount(authInfo.provider, authInfo.userID, authInfo.localPassword);
							LocaleControl.LanguageCode = languageCode;

							// 게스트 → 로그인시 오류(재시도) 처리 필요 
							CreateNow = true;
							// CreateNow stays true until a successful login or ClearAccount. It is
							// sent with createAccount and login requests.
							SignUpStep2(skipStep, nickname, languageCode, callback); 
						}
						else
						{
							switch(handle.code)
							{
							// 계정 추가 에러
							case ErrorCode.CLIENT_AGENT_CREATE_AUTH_FAILED: if(callback != null) callback(API_RESULT.CreateFailed); break;
							// 네트워크 예외 
							default: if(callback != null) callback(API_RESULT.Except); break;
							}
						}
					});
			}
		}
		
		/// <summary>
		/// 정식회원 회원가입 구간 2단계 : 유저 정보 생성
		/// </summary>
		private static void SignUpStep2(int skipStep, string nickname, short languageCode, Action<API_RESULT> callback) 
		{
			// 정식계정 회원가입 구간 1단계 : 유저 정보 생성
			Account.createAccount((handle) => 
                                   {
										if(handle.isSucceed)
										{
											// Sign-up marks the user as member type 0; ChangeAuth
											// later marks regular members as 1.
											TrackingControl.SetTargetingData("Member", 0);
											// 가입완료
											IgaworksMember = 0;	// 2015.03.26 2차 인앱 마케팅 아이지워크스 객사에서 받음

											if(callback != null) callback(API_RESULT.Ok); 
										}
										else
										{
											switch(handle.code)
                                     		{
											// 닉네임 중복(잘못된 인증처리)
											case ErrorCode.CLIENT_AGENT_DUPLICATE_NICKNAME: if(callback != null) callback(API_RESULT.Duplicated); break;
											// 닉네임 규칙 위반
											case ErrorCode.CLIENT_AGENT_INVALID_NICKNAME: if(callback != null) callback(API_RESULT.BadNickname); break;
											// 계정이 이미 생성되어있음(계정생성 안했을텐데;;)
											case ErrorCode.CLIENT_AGENT_USER_EXISTS_ALREADY: if(callback != null) callback(API_RESULT.AlreadyCreated); break;
											// 네트워크 예외 
											default: if(callback != null) callback(API_RESULT.Except); break;
											}
										}
                                   },
			             Auth,
			             AccountCode,
			             LoginAccessToken,
			             nickname,
			             languageCode,
			             VersionControl.TargetDevice,
						 CreateNow);
		}


		
		/// <summary>
		/// 0 현재 로그인 계정정보로 로그인
		/// </summary>
		/// <param name="callback">Callback.</param>
		public static void LoginAuto(LoginCallback callback)
		{
			// Auto login needs stored credentials. Without them the callback gets Except and a
			// null list.
			if(!IsAccountExists)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if(callback != null) callback(API_RESULT.Except, null);
				return;
			}

			Login(Auth, AccountCode, LoginAccessToken, true, callback);
		}

		/// <summary>
		/// 1 로그인 요청
		/// </summary>
		public static void Login(AuthProvider auth, string accountCode, string accessToken, bool isAutoLogin, LoginCallback callback)
		{
			Account.login((handle, player, authObjectId) => 
			              {
											if(handle.isSucceed)
											{
												// The success path expects authObjectId to hold a
												// value. Setting it is what makes IsLoginAvailable
												// true.
												AuthObjectId = authObjectId.Value;
												CreateNow = false;

												// 원계정 복구시 로컬 데이터 변경
												if(!isAutoLogin)
												{
													// Only a manual login overwrites the stored
													// credentials; auto login already used them.
													SetupAccount(auth, accountCode, accessToken);
												}
												
												// UserControl must be opened before the chain,
												// because later steps read UserControl.ObjectID and
												// user balances.
												UserControl.Open(player);

												// step1
												LoginStep1_DeleteNewsOld(callback);
											}
											else
											{
												// Only a failed auto login closes the user session.
												if (isAutoLogin) UserControl.Close();

												switch(handle.code)
			              								{
															// 로그인 실패
															case ErrorCode.CLIENT_AGENT_LOGIN_FAILED:
															case ErrorCode.CLIENT_AGENT_INVALID_AUTH_TYPE:
															// A manual attempt with wrong credentials leaves the
															// previously stored account intact; only auto login
															// wipes it.
															if(isAutoLogin) ClearAccount();
															LoginStepFinal(API_RESULT.UserNotFound, callback);
															break;
															// 팬텀로그인 정보없음
															case ErrorCode.CLIENT_AGENT_LOGIN_NOT_FOUND:
															// The account is kept, but AuthObjectId 0 makes
															// IsLoginAvailable false, which blocks the change
															// requests below.
															AuthObjectId = 0;
															LoginStepFinal(API_RESULT.UserNotFound, callback);
															break;
															// 비밀번호 맞지않음
															case ErrorCode.CLIENT_AGENT_LOGIN_BAD_PASSWORD:
															LoginStepFinal(API_RESULT.AuthFailed, callback);
															break;
															// 네트워크 예외
															default:
															LoginStepFinal(API_RESULT.Except, callback);
															break;
														  }
											}
									}, auth, accountCode, accessToken, VersionControl.TargetDevice, CreateNow, false, false);
		}



		/// <summary>
		/// 로그인 구간1 페이로드 정리(오래걸리지 않는단 전제하에)
		/// </summary>
		private static void LoginStep1_DeleteNewsOld(LoginCallback callback)
		{
			// Old cached images are removed synchronously before any network step.
			AssetControl.DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_NEWS.ToString(), SystemControl.SaveNewsFile);
			AssetControl.DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_UPDATE_NOTICE.ToString(), SystemControl.SaveNewsFile);
			AssetControl.DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_CASH_PURCHASE_EVENT.ToString(), SystemControl.SaveNewsFile);
			AssetControl.DeleteFilePeriod(AssetPathControl.PATH_FOLDER_IMAGE_STORE_RECOMMNEND.ToString(), SystemControl.SaveNewsFile);

			// The login chain is step 1, step 3, step 4, card book list, step 5, step 6, step 8,
			// step 8_2, step 9, card book check, step 12, step 13 and then final. A step advances
			// only on its success result, and any failure ends at LoginStepFinal with UserControl
			// still opened.
			LoginStep3_GetCardList(callback);
		}

		/// <summary>
		/// 로그인 구간2 유저소유 프로필 정보 요청
		/// </summary>
		private static void LoginStep2_GetOwnProfile(LoginCallback callback)
		{
			UserControl.GetBuyProfile((handle) =>	// (최초)구매시 획득한 프로필 정보(닉네임 및 소유카드 아이디 리스트)가 익스페리언 오디언스 타게팅에 반영시키는데 필요로 인해 UserControl.GetBuyProfile 직후 단계로 프로필 조회함.
			                      {
												if(handle.isSucceed)
												{
													LoginStep3_GetCardList(callback);
												}
												else
												{
													LoginStepFinal(API_RESULT.Except, callback);
												}
											});
		}
				
		/// <summary>
		/// 로그인 구간3 유저인벤 조회
		/// </summary>
		private static void LoginStep3_GetCardList(LoginCallback callback)
		{
			InventoryControl.GetCardList((result)=> 
			             {
			               switch(result)
			               {
							// 요청처리 성공
							case API_RESULT.Ok:
								// Inventory is opened only after the list arrives. CardMap is read
								// later by the card book check and the final tracking.
								InventoryControl.Open();
								LoginStep4(callback);
								break;
							// 네트워크 예외
							default:
								LoginStepFinal(API_RESULT.Except, callback);
								break;
			               }
						});
		}
		
		/// <summary>
		/// 로그인 구간4 최신 던전 스테이지완료상태 확인
		/// </summary>
		private static void LoginStep4(LoginCallback callback)
		{
			GameControl.GetStageStatus((result)=> 
			             {
			                   switch(result)
			                   {
									// 요청처리 성공
									case API_RESULT.Ok:
										LoginStep_CardBookGetList(callback);
										break;
									// 네트워크 예외
									default:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                   }
						});
		}
		private static void LoginStep_CardBookGetList(LoginCallback callback)
		{
			// This relies on UserControl having been opened earlier in the chain.
			CardBookControl.GetList (true, UserControl.ObjectID, (result, info) => {
				switch(result){
				case API_RESULT.Ok:
					LoginStep5 (callback);
					break;
				default:
					LoginStepFinal (API_RESULT.Except, callback);
					break;
				}
			});
		}

		/// <summary>
		/// 스토어 강제입수 남은 기회가 있는지 여부
		/// </summary>
		public static bool ForceFinishIncompletePurchase
		{
			// Stored as 1 or 0 and read once per login in step 5.
			get { return 1 == PlayerPrefs.GetInt("dsfgihgt8258ywf", 0);	}
			set { PlayerPrefs.SetInt("dsfgihgt8258ywf", value ? 1 : 0);	}
		}

		/// <summary>
		/// 스토어 강제입수 실패 횟수
		/// </summary>
		public static int IncompletePurchaseFailedCount
		{
			get { return PlayerPrefs.GetInt("fghdj8h90j35y8", 0); }
			set { PlayerPrefs.SetInt("fghdj8h90j35y8", value); }
		}

		/// <summary>
		/// 로그인 구간5 최신 뽑기진행상태확인(다이아 결재 취소 관련)
		/// </summary>
		private static void LoginStep5(LoginCallback callback)
		{
			// The store must be opened before IapEnabled is read.
			StoreControl.Open();

			if(!StoreControl.IapEnabled)
			{
				LoginStep6(callback);
				return;
			}

			// 빌링을 초기화해야하니 스토어 관련 연동부터 시켜놔야한다
			bool force = ForceFinishIncompletePurchase;
			ForceFinishIncompletePurchase = false;	// 강제입수는 한번만

			// Every SKU is registered with its begin and check APIs before pending transactions
			// are replayed.
			foreach(var d in DiamondStoreControl.Map.Values)
			{
				StoreControl.PutApiInfo(d.Sku, d.Code, Store.buyDiamondBegin, Store.buyDiamondCheck);
			}
			
			foreach(var d in SpecialStoreControl.Map.Values)
			{
				StoreControl.PutApiInfo(d.Sku, d.Code, Store.buyPopupStoreBegin, Store.buyPopupStoreCheck);
			}

			StoreControl.UpdateIncompleteTransaction((result, responseCode, provideList, events, transactionId, skuDetail, purchaseData, dataSignature)=> 
			               {
											switch(result)
											{
												// 이미 지급된거 오진행 된것(어쨌거나 지급은 되었다)
												case StoreControl.IAP_RESULT.AlreadyReceived:
												// These results mean the purchase is already
												// settled, so they continue the login like Ok and
												// reset the failure count.
												case StoreControl.IAP_RESULT.InvalidPurchaseExcept:
												case StoreControl.IAP_RESULT.IapUnavailableExcept:
												case StoreControl.IAP_RESULT.ExceededNumberOfPurchases:
												// 요청처리 성공
												case StoreControl.IAP_RESULT.Ok:
													// Items granted by replayed purchases are gathered
													// and handed to the login callback.
													AddProvideList(provideList);
													IncompletePurchaseFailedCount = 0;
													LoginStep6(callback);
													break;
												// 네트워크 예외
												default:
													// The failure count is kept in PlayerPrefs, so it
													// grows across logins until a success resets it.
													IncompletePurchaseFailedCount++;
													LoginStepFinal(API_RESULT.IapExcept, callback);
													break;
											}
									}, force);
		}
		
		/// <summary>
		/// 로그인 구간6 유저 이팩트 정보 갱신
		/// </summary>
		private static void LoginStep6(LoginCallback callback)
		{
			UserControl.UpdateMyEffects((result, list)=> 
			                    {
			                   		switch(result)
			                   		{
									// 요청처리 성공
									case UserControl.UPDATE_MY_EFFECT_RESULT.Ok:
										AddProvideList(list);
										LoginStep8(callback);
										break;
									// 네트워크 예외
									default:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                            }
									});
		}
		
		/// <summary>
		/// 로그인 구간8 경쟁전 랭킹 확인
		/// </summary>
		private static void LoginStep8(LoginCallback callback)
		{
			LeagueControl.GetRank((result)=> 
			             {
			                   switch(result)
			                   {
									// 요청처리 성공
									case API_RESULT.Ok:
										LoginStep8_2(callback);
										break;
									// 네트워크 예외
									default:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                   }
				               });
		}

		private static void LoginStep8_2(LoginCallback callback)
		{
			SuperstarLeagueControl.GetRank((result)=> 
			                    {
										switch(result)
			                   		{
											// 요청처리 성공
											case API_RESULT.Ok:
												LoginStep9(callback);
												break;
											// 네트워크 예외
											default:
												LoginStepFinal(API_RESULT.Except, callback);
												break;
			                   		}
									});
		}

		/// <summary>
		/// 로그인 구간9 인앱 최신 프로모션 상태 확인
		/// </summary>
		private static void LoginStep9(LoginCallback callback)
		{
			StoreControl.GetPurchaseEvent((result)=> 
			                {
			                   	switch(result)
			                   	{
									// 요청처리 성공
									case API_RESULT.Ok:
										CardBookRegistCheck(callback);
										break;
									// 네트워크 예외
									case API_RESULT.Except:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                   	}
		                   	});			
		}

		/// <summary>
		/// 로그인 구간11 카드북 등록상태 체크
		/// </summary>
		private static void CardBookRegistCheck(LoginCallback callback)
		{
			CardBookControl.RegistWithCardItemMap(InventoryControl.CardMap, (result)=> 
			                    {
			                   		switch(result)
			                   		{
									case API_RESULT.Ok:
									// Invalid from the card book check continues the login like
									// Ok.
									case API_RESULT.Invalid:
										LoginStep12(callback);
										break;
									default:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                    }
						            } , true);
		}

		/// <summary>
		/// 로그인 구간12 상점 구매 카운트 체크
		/// </summary>
		private static void LoginStep12(LoginCallback callback)
		{
			StoreControl.GetBuyCount((result)=> 
							{
								switch(result)
			                   	{
									// 요청처리 성공
									case API_RESULT.Ok:
										LoginStep13(callback);
										break;
									// 네트워크 예외
									case API_RESULT.Except:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                   	}
						       });
		}

		/// <summary>
		/// 로그인 구간13 처음 조합
		/// </summary>
		private static void LoginStep13(LoginCallback callback)
		{
			StoreControl.GetSelectCardCount((result)=> 
			                {
			                   	switch(result)
			                   	{
									// 요청처리 성공
									case API_RESULT.Ok:
										LoginStepFinal(API_RESULT.Ok, callback);
										break;
									// 네트워크 예외
									case API_RESULT.Except:
										LoginStepFinal(API_RESULT.Except, callback);
										break;
			                   	}
		                   	});
		}

		/// <summary>
		/// 로그인 최종단계
		/// </summary>
		private static void LoginStepFinal(API_RESULT result, LoginCallback callback)
		{
			// The list is detached before the callback so the next login starts empty. The
			// callback gets null when nothing was provided.
			var list = LoginProvideList;
			LoginProvideList = null;

			if(result == API_RESULT.Ok)
			{
				// 레벨설정(익스플로어)
				TrackingControl.SetUserLevel((int)LeagueControl.LeagueClass);
				
				// SDK초기화이후 사용하기 → LanguageCode로 변경함.
				TrackingControl.SetCustomCohort(4, LocaleControl.LanguageBuiltInType.ToString());	
				TrackingControl.SetTargetingData("Language", LocaleControl.LanguageCode);	// LanguageCode Type변경	
				TrackingControl.SetTargetingData("LeagueClass", (int)LeagueControl.LeagueClass);


				// Days counts whole elapsed days, so this fires only after 24 hours, not at a date
				// change. For example, 23:00 then 09:00 the next day is 10 hours, Days is 0, and
				// nothing is sent. The "-1" default puts the first stamp before the epoch, so the
				// first successful login always sends.
				if((DateTime.Now - LastSendTime).Days > 0)
				{
					// The stamp is updated before the sends below.
					LastSendTime = DateTime.Now;

					// 매날짜 갱싱
					// 1) 다이아
					TrackingBusinessControl.SendDiamond("06_propertyDiamond", UserControl.Diamond);	// 보유량
					TrackingBusinessControl.SendDiamond("06_1_propertyPaidDiamond", UserControl.PaidDiamond);	// 보유량I
					TrackingBusinessControl.SendDiamond("06_2_propertyFreeDiamond", UserControl.FreeDiamond);	// 보유량II
					// 2) 리듬포인트
					TrackingBusinessControl.SendRhythmPoint("03_propertyRhythmPoint", UserControl.RhythmPoint);
					TrackingBusinessControl.SendRhythmPoint("03_1_propertyPaidRhythmPoint", UserControl.PaidRhythmPoint);
					TrackingBusinessControl.SendRhythmPoint("03_2_propertyFreeRhythmPoint", UserControl.FreeRhythmPoint);
					// 3) 헤드폰
					TrackingBusinessControl.SendHeadphone("09_propertyHeadphone", UserControl.Headphone);
					TrackingBusinessControl.SendHeadphone("09_1_propertyPaidHeadphone", UserControl.PaidHeadphone);
					TrackingBusinessControl.SendHeadphone("09_2_propertyFreeHeadphone", UserControl.FreeHeadphone);
					// 4) 달콤코인
					TrackingBusinessControl.SendFenmevanCoin("14_propertyFenmevanCoin", UserControl.FenmevanCoin);
					TrackingBusinessControl.SendFenmevanCoin("14_1_propertyPaidFenmevanCoin", UserControl.PaidFenmevanCoin);
					TrackingBusinessControl.SendFenmevanCoin("14_2_propertyFreeFenmevanCoin", UserControl.FreeFenmevanCoin);
					// 5) 카드 인벤확장
					TrackingBusinessControl.SendExpasionInventory(UserControl.CardInvenMaxCount - InventoryControl.CardMap.Count);
					// 6) 카드 보유량
					TrackingBusinessControl.SendHaveCard("haveCard", InventoryControl.CardMap.Count);
					TrackingBusinessControl.SendHaveCard_R();
					TrackingBusinessControl.SendHaveCard_S();
					// 7) 카드북 수집량
					TrackingBusinessControl.SendCardBook(CardBookControl.MyInfo);
				}
			}

			if(callback != null) callback(result, list);
		}

		/// <summary>
		/// 리스트
		/// </summary>
		private static List<ProvideControl.Data> LoginProvideList;
		

		/// <summary>
		/// 경험치지급정보 리스트 추가
		/// </summary>
		/// <param name="provideList">Provides get_reserve_pop_battle_result.</param>
		private static void AddProvideList(List<ProvideControl.Data> provideList )
		{
			// A null list is ignored, and the collecting list is created on first use.
			if(provideList != null)
			{
				// 경험치지급정보 리스트가 생성이 안되어 있을 경우 신규 생성
				if(LoginProvideList == null)
					LoginProvideList = new List<ProvideControl.Data>();

				LoginProvideList.AddRange(provideList);
			}
		}

		#endregion

		#region 로그인 정보 수정

		/// <summary>
		/// 인증방식 변경 요청
		/// </summary>
		/// <param name="auth">인증방식</param>
		/// <param name="id">아이디</param>
		/// <param name="accessToken">인증토큰(액세스토큰, 비밀번호)</param>
		public static void ChangeAuth(AuthProvider auth, string id, string accessToken, Action<API_RESULT, List<RecentProvide>> callback) 
		{
			// Changes need both a stored account and a completed login.
			if(!IsAccountExists)
			{
				Debug.LogWarning("BAD_LOGIC:ACCOUNT_NOT_FOUND");
				if(callback != null) callback(API_RESULT.Except, null);
				return;
			}
			else if(!IsLoginAvailable)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
				if(callback != null) callback(API_RESULT.Except, null);
				return;
			}

			Account.changeAuthentication((handle, list) =>
		    {
					if(handle.isSucceed)
					{
						// New credentials are stored only after the server confirms the change.
						Auth = auth;
						AccountCode = id;
						LoginAccessToken = accessToken;

						// Login
						TrackingControl.SetCustomCohort(2, "Regular");
						TrackingControl.SetTargetingData("Member", 1);

						
						// 인증(정식회원) - 2014.07.24 카카오, 페이스북 회원가입시 1) "상점 에러" 감소를 위해 getGoodsDataList 요청 텀 주기,  2) 강제 추가 조회 하지 않도록(아이지워크스 회원가입시도 미실행)
						IgaworksMember = 0;

						if(callback != null) callback(API_RESULT.Ok, list);
						
					}
					else
					{
						switch(handle.code)
			           		{
							case ErrorCode.CLIENT_AGENT_LOGIN_BAD_PASSWORD	: if(callback != null) callback(API_RESULT.Failed, null); 	break;
							case ErrorCode.CLIENT_AGENT_USER_EXISTS_ALREADY	: if(callback != null) callback(API_RESULT.Duplicated, null);	break;
							case ErrorCode.CLIENT_AGENT_USER_NOT_FOUND		: if(callback != null) callback(API_RESULT.Invalid, null); 	break;
							default											: if(callback != null) callback(API_RESULT.Except, null); 	break;
							}
					}
				}, AuthObjectId, LoginAccessToken, auth, id, accessToken, VersionControl.TargetDevice);
			
		}

		/// <summary>
		/// 인증토큰(액세스토큰, 비밀번호) 갱신
		/// </summary>
		public static void UpdateAccessToken(Action<API_RESULT> callback)
		{
			// Logs in again with the stored credentials. On failure the session is closed but the
			// account is kept.
			if(IsAccountExists && IsLogined)
			{
				Account.login((handle, player, authObjectId) =>
                {
						if(handle.isSucceed)
						{
							AuthObjectId = authObjectId.Value;
							CreateNow = false;
							if(callback != null) callback(API_RESULT.Ok); 
						}
						else
						{
							UserControl.Close();			
							if(callback != null) callback(API_RESULT.Except);
						}
					}, Auth, AccountCode, LoginAccessToken, VersionControl.TargetDevice, CreateNow, true, false);
			}
			else
			{
				if(callback != null) callback(API_RESULT.Except); 
			}
		}
		
		/// <summary>
		/// 인증토큰(액세스토큰, 비밀번호) 갱신
		/// </summary>
		public static void RefreshAccessToken(Action<API_RESULT> callback)
		{
			if(IsAccountExists && IsLogined)
			{
				Account.refreshAccessToken((handle) =>
                    {
						if(handle.isSucceed)
						{
							if(callback != null) callback(API_RESULT.Ok); 
						}
						else
						{
							// A failed refresh closes the user session but keeps the stored
							// account.
							UserControl.Close();			
							if(callback != null) callback(API_RESULT.Except);
						}
				    });
			}
			else
			{		
				if(callback != null) callback(API_RESULT.Except);
			}
		}

		/// <summary>
		/// 이메일(계정고유코드) 변경 요청
		/// </summary>
		/// <param name="email">이메일</param>
		/// <param name="password">비밀번호</param>
		public static void ChangeEmail(string email, string password, Action<API_RESULT> callback) 
		{
			if(!IsAccountExists)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if(callback != null) callback(API_RESULT.Except);
				return;
			}
			else if(!IsLoginAvailable)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
				if(callback != null) callback(API_RESULT.Except);
				return;
			}

			// The same password is passed as both the current and the new secret and Auth is kept,
			// so only the account code changes.
			Account.changeAuthentication((handle, list) =>
		    {
					if(handle.isSucceed)
					{
						// On success only AccountCode is replaced; the stored token is untouched.
						AccountCode = email;

						TrackingControl.TrackEvent("02_information", "accountInfomation", null, null, "changeEmail", 1, null, 0, null, 0);					
						if(callback != null) callback(API_RESULT.Ok); 
					}
					else
					{
						switch(handle.code)
			           		{
							case ErrorCode.CLIENT_AGENT_LOGIN_BAD_PASSWORD	: if(callback != null) callback(API_RESULT.InvalidPassword); break;
							case ErrorCode.CLIENT_AGENT_USER_EXISTS_ALREADY	: if(callback != null) callback(API_RESULT.Duplicated); break;
							case ErrorCode.CLIENT_AGENT_USER_NOT_FOUND		: if(callback != null) callback(API_RESULT.InvalidEmail); break;
							default											: if(callback != null) callback(API_RESULT.Except); break;
							}
					}
				}, AuthObjectId, password, Auth, email, password, VersionControl.TargetDevice);
			
		}

		/// <summary>
		/// 비밀번호 변경 요청
		/// </summary>
		/// <param name="password">비밀번호</param>
		/// <param name="passwordNew">신규 비밀번호</param>
		public static void ChangePassword(string password, string passwordNew, Action<API_RESULT> callback) 
		{
			if(!IsAccountExists)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if(callback != null) callback(API_RESULT.Except);
				return;
			}
			else if(!IsLoginAvailable)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
				if(callback != null) callback(API_RESULT.Except);
				return;
			}

			Account.changeAuthentication((handle, list) =>
	    		{
					if(handle.isSucceed)
					{
						// The new password becomes the stored token only on success.
						LoginAccessToken = passwordNew;
						if(callback != null) callback(API_RESULT.Ok); 
					}
					else
					{
						switch(handle.code)
	           				{
							case ErrorCode.CLIENT_AGENT_LOGIN_BAD_PASSWORD: if(callback != null) callback(API_RESULT.InvalidPassword); break;
							default									: if(callback != null) callback(API_RESULT.Except); break;
						}
					}
				}, AuthObjectId, password, Auth, AccountCode, passwordNew, VersionControl.TargetDevice);
			
		}

		#endregion

		#region 상속된 delegate

		/// <summary>
		/// 로그인 콜백
		/// </summary>
		public delegate void LoginCallback(API_RESULT result, List<ProvideControl.Data> list);

		#endregion
	}
}
