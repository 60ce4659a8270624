/*
 * A Unity MonoBehaviour test console that draws an immediate-mode GUI panel for sending requests
 * to the game server's API wrappers, one tab per API group. Nearly every input is a property
 * backed by PlayerPrefs, so values are kept between GUI passes and between runs. Awake and Start
 * open the native bridges, a sequence system and time and asset control; Update pumps the network
 * handler and time control each frame; OnDestroy closes them again. OnGUI draws the server address
 * field and a category toolbar, then dispatches to a Draw method that turns text fields into
 * request arguments and sends a request when its button is pressed. The Macro tab queues
 * coroutines that create, log in and convert many accounts one after another, and stores the
 * resulting credentials as a JSON array that later batch runs read back.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project;

public class ClientMain : MonoBehaviour
{
	/// <summary>
	/// Toolbar captions; their order must match the case numbers in the OnGUI switch, because the
	/// toolbar's returned index picks the Draw method.
	/// </summary>
	private string[] apiCategory = new string[] { "Account", "CardInventory", "Game", "LeagueWeekly", "PostBox", "Store", "Attendance", "CardBook", "Macro"};
	private GUIStyle rightLabelStyle = null;
	/// <summary>
	/// Scroll offset of the category area, written back from BeginScrollView on each GUI pass so
	/// the position persists.
	/// </summary>
	private Vector2 scrollPos = new Vector2();
	private int selectedIndex = 0;

	/// <summary>
	/// The grid index chosen from this list is cast straight to AuthProvider, so the order of these
	/// captions must follow that enum's numeric values.
	/// </summary>
	private string[] authList = new string[] { "TEMP", "LOCAL" };
	/// <summary>
	/// The grid index chosen from this list is cast straight to Language, so the order must follow
	/// that enum's numeric values.
	/// </summary>
	private string[] languageList = new string[] { "KOREAN", "ENGLISH" };
	/// <summary>
	/// Gift message text; kept only in memory, unlike the PlayerPrefs-backed inputs, so it resets
	/// on each run.
	/// </summary>
	private string description = string.Empty;
	/// <summary>
	/// Credentials collected by the macro coroutines; serialized into loginUsersAuthJArray when a
	/// run ends with at least one entry.
	/// </summary>
	private List<AuthData> userAuthList = new List<AuthData>();
	/// <summary>
	/// Channel passed to account creation, login and authentication changes made from this console.
	/// </summary>
	private const Channel TEST_CHANNEL = Channel.ANDROID;

	/// <summary>
	/// One account's login credentials. Newtonsoft.Json reads and writes instances through
	/// loginUsersAuthJArray, so the public field names are the JSON property names and renaming one
	/// breaks previously stored arrays.
	/// </summary>
	public class AuthData
	{
		public AuthProvider auth;
		public string accountCode;
		public string accessToken;

		public AuthData(AuthProvider provider, string code, string token)
		{
			this.auth = provider;
			this.accountCode = code;
			this.accessToken = token;
		}
	}

	/// <summary>
	/// Runs before Start, so the system bridge and native setup are open before any time or asset
	/// control is started.
	/// </summary>
	void Awake()
	{
		SystemBridgeCS.Open();
		SSNative.Setup();
	}

    // Use this for initialization
    void Start()
    {
		// Requests the current timestamp and only logs it.
		Platform.getTimestamp((handle, currentTimemilis)=> {
			Debug.Log(currentTimemilis);
			}, true);

		SEQ.seq.seq_open(4, 4, 4);

		// AssetControl is opened from inside the TimeControl open callback, so asset work waits
		// until time control reports it is open.
		com.quaretra.project.app.control.TimeControl.Open((handle)=>{
			com.quaretra.project.app.control.AssetControl.Open(false);
		});
		// One immediate update so time control advances this frame instead of waiting for the
		// first Update.
		com.quaretra.project.app.control.TimeControl.Update();
	}

	void Update()
	{
		// Called every frame so pending network work is processed even when no GUI input happens.
		Client.NetworkHandler.updateDispose();
		com.quaretra.project.app.control.TimeControl.Update();
	}

	void OnGUI()
	{
		// Scratch targets for the TryParse calls in the Draw methods; the -1 start values are
		// overwritten before any read.
		short shortValue = -1;
		int intValue = -1;
		long longValue = -1;
		// Built lazily here because GUI.skin may only be accessed during OnGUI; after the first
		// pass the cached style is reused.
		if (null == rightLabelStyle)
		{
			rightLabelStyle = new GUIStyle(GUI.skin.label);
			rightLabelStyle.alignment = TextAnchor.MiddleRight;
			rightLabelStyle.padding.right = 10;
			rightLabelStyle.normal.background = null;
			// Fixed label width keeps every input row aligned in one column.
			rightLabelStyle.fixedWidth = 300;
		}

		GUILayout.BeginArea(new Rect(5, 5, Screen.width - 10, Screen.height - 10));
		// [server url]
		GUILayout.BeginHorizontal();
		GUILayout.Label("SERVER URL", rightLabelStyle);
		// The text area's return value overwrites the shared static endpoint on every GUI pass, so
		// an edit applies to any request sent after it.
		Client.endpoint = GUILayout.TextArea(Client.endpoint);
		GUILayout.EndHorizontal();

		// Index into apiCategory; it is a plain field, so the chosen tab resets to Account on each
		// run.
		selectedIndex = GUILayout.Toolbar(selectedIndex, apiCategory);
		
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		// Cases 0 to 8 follow the apiCategory order.
		switch(selectedIndex)
		{
		case 0:
			DrawAccount(shortValue, intValue, longValue);
			break;
		case 1:
			DrawCardInventory(shortValue, intValue, longValue);
			break;
		case 2:
			DrawGame(shortValue, intValue, longValue);
			break;
		case 3:
			DrawLeague(shortValue, intValue, longValue);
			break;
		case 4:
			DrawPostBox(shortValue, intValue, longValue);
			break;
		case 5:
			DrawStore(shortValue, intValue, longValue);
			break;
		case 6:
			DrawAttendance(shortValue, intValue, longValue);
			break;
		case 7:
			DrawCardBook(shortValue, intValue, longValue);
			break;
		case 8:
			DrawMacro(shortValue, intValue, longValue);
			break;
		}
		GUILayout.EndScrollView();
		
		GUILayout.EndArea();
	}

	/// <summary>
	/// Each of these properties reads PlayerPrefs on get and writes it on set; a missing key yields
	/// the default shown, such as "0" for codes and tokens.
	/// </summary>
	private AuthProvider auth { get { return (AuthProvider)PlayerPrefs.GetInt("ClientMain.auth", (int)AuthProvider.TEMP); } set { PlayerPrefs.SetInt("ClientMain.auth", (int)value); } }
	/// <summary>
	/// Holds the auth grid's last pick; DrawAccount copies it into auth.
	/// </summary>
	private AuthProvider selectedAuth { get { return (AuthProvider)PlayerPrefs.GetInt("ClientMain.selectedAuth", (int)AuthProvider.TEMP); } set { PlayerPrefs.SetInt("ClientMain.selectedAuth", (int)value); } }
	private string accountCode { get { return PlayerPrefs.GetString("ClientMain.accountCode", "0"); } set { PlayerPrefs.SetString("ClientMain.accountCode", value); } }
	private string loginAccessToken { get { return PlayerPrefs.GetString("ClientMain.loginAccessToken", "0"); } set { PlayerPrefs.SetString("ClientMain.loginAccessToken", value); } }
	private string newAccountCode { get { return PlayerPrefs.GetString("ClientMain.newAccountCode", "0"); } set { PlayerPrefs.SetString("ClientMain.newAccountCode", value); } }
	private string newLoginAccessToken { get { return PlayerPrefs.GetString("ClientMain.newLoginAccessToken", "0"); } set { PlayerPrefs.SetString("ClientMain.newLoginAccessToken", value); } }
	private string nickname { get { return PlayerPrefs.GetString("ClientMain.nickname", "TestUser001"); } set { PlayerPrefs.SetString("ClientMain.nickname", value); } }
	private Language language { get { return (Language)PlayerPrefs.GetInt("ClientMain.language", (int)Language.koKR); } set { PlayerPrefs.SetInt("ClientMain.language", (int)value); } }
	/// <summary>
	/// Longs are stored as strings because PlayerPrefs has no 64-bit integer; the setter only
	/// writes value.ToString(), so Int64.Parse reads back its own output.
	/// </summary>
	private long authObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.authObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.authObjectId", value.ToString()); } }
	private Language changeLanguage { get { return (Language)PlayerPrefs.GetInt("ClientMain.changeLanguage", (int)Language.koKR); } set { PlayerPrefs.SetInt("ClientMain.changeLanguage", (int)value); } }
	private short artistCode { get { return (short)PlayerPrefs.GetInt("ClientMain.artistCode", (int)0); } set { PlayerPrefs.SetInt("ClientMain.artistCode", (int)value); } }
	private string newNickname { get { return PlayerPrefs.GetString("ClientMain.newName", string.Empty); } set { PlayerPrefs.SetString("ClientMain.newName", value); } }
	private long searchUserObjectID { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.searchUserObjectID", "0")); } set { PlayerPrefs.SetString("ClientMain.searchUserObjectID", value.ToString()); } }
	private string searchUserNickname { get { return PlayerPrefs.GetString("ClientMain.searchUserNickname", string.Empty); } set { PlayerPrefs.SetString("ClientMain.searchUserNickname", value); } }

	/// <summary>
	/// Account tab: creation, login, leave, credential change, language, profile image, nickname
	/// and user lookup, all sharing the auth, accountCode and loginAccessToken properties.
	/// </summary>
	void DrawAccount(short shortValue, int intValue, long longValue)
	{
		GUILayout.Space(10);
		GUILayout.Label("Create Account");

		// Shows the stored language and saves a different pick; the index is cast to Language and
		// later sent to the server as a short.
		Language newSelectedLanguage = (Language)GUILayout.SelectionGrid((int)language, languageList, languageList.Length, "Toggle");
		if (newSelectedLanguage != language)
		{
			language = newSelectedLanguage;
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label("NICKNAME", rightLabelStyle);
		nickname = GUILayout.TextArea(nickname);
		GUILayout.EndHorizontal();

		//CreateAuthentication
		if (GUILayout.Button("Account.createAuthentication"))
		{
			// On a non-null result the generated provider, user ID and local password are stored
			// as the current credentials, so createAccount and login below use them without
			// retyping.
			Account.createAuthentication((handle, authInfo)=>
			{
				if (null != authInfo)
				{
					this.auth = authInfo.provider;
					this.accountCode = authInfo.userID;
					this.loginAccessToken = authInfo.localPassword;
				}
			});
		}
		//CreateAccount(Sign-up)
		if (GUILayout.Button("Account.createAccount") && !string.IsNullOrEmpty(nickname))
		{
			// Reached only with a non-empty nickname; the button is checked first, so the nickname
			// test only stops the request and never hides the button.
			Account.createAccount((handle)=>
			{
			}, this.auth, this.accountCode, this.loginAccessToken, this.nickname, (short)language, TEST_CHANNEL, true);
		}

		GUILayout.Space(10);
		GUILayout.Label("Login & Leave");

		// The grid shows auth; the pick lands in selectedAuth and is copied into auth when it
		// differs, so login and leave use the new provider.
		selectedAuth = (AuthProvider)GUILayout.SelectionGrid((int)auth, authList, authList.Length, "Toggle");
		if (selectedAuth != auth)
		{
			auth = selectedAuth;
		}
		GUILayout.BeginHorizontal();
		GUILayout.Label("ACCOUNT CODE", rightLabelStyle);
		accountCode = GUILayout.TextArea(accountCode);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("LOGIN ACCESS TOKEN", rightLabelStyle);
		loginAccessToken = GUILayout.TextArea(loginAccessToken);
		GUILayout.EndHorizontal();

		//Login
		if (GUILayout.Button("Account.login"))
		{
			// Saves the returned auth object ID, or 0 when the server returns none;
			// changeAuthentication below sends this stored ID, so login must come first.
			Account.login((handle, user, authObjectId)=> {
				this.authObjectId = null != authObjectId ? authObjectId.Value : 0;
			}, this.auth, this.accountCode, this.loginAccessToken, TEST_CHANNEL, true, false, false);
		}

		//Leave
		if (GUILayout.Button("Account.leave"))
		{
			Account.leave((handle)=> {
				
			}, this.auth, this.accountCode, this.loginAccessToken);
		}

		GUILayout.Space(10);
		GUILayout.Label("Change Authentication");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CHANGE ACCOUNT CODE (Email)", rightLabelStyle);
		newAccountCode = GUILayout.TextArea(newAccountCode);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("CHANGE LOGIN ACCESS TOKEN (Password)", rightLabelStyle);
		newLoginAccessToken = GUILayout.TextArea(newLoginAccessToken);
		GUILayout.EndHorizontal();

		//changeAuthentication
		if (GUILayout.Button("Account.changeAuthentication"))
		{
			// On success the stored credentials switch to LOCAL with the new code and token and
			// LoginControl.SetupAccount gets them, so later logins use the changed credentials.
			Account.changeAuthentication((handle, list)=>
			{
				if (handle.isSucceed)
				{
					auth = AuthProvider.LOCAL;
					accountCode = newAccountCode;
					loginAccessToken = newLoginAccessToken;
					com.quaretra.project.app.control.LoginControl.SetupAccount(auth, accountCode, loginAccessToken);
				}
			}, this.authObjectId, this.loginAccessToken, AuthProvider.LOCAL, this.newAccountCode, this.newLoginAccessToken, TEST_CHANNEL);
		}

		GUILayout.Space(10);
		GUILayout.Label("Change Language");

		// Separate from the creation language above; only this value is sent by changeLanguage.
		Language newSelectedLanguage2 = (Language)GUILayout.SelectionGrid((int)changeLanguage, languageList, languageList.Length, "Toggle");
		if (newSelectedLanguage2 != changeLanguage)
		{
			changeLanguage = newSelectedLanguage2;
		}

		//ChangeLanguage
		if (GUILayout.Button("Account.changeLanguage"))
		{
			Account.changeLanguage((handle) =>
			{
			}, (short)changeLanguage);
		}

		GUILayout.Space(10);
		GUILayout.Label("Change Profile Image");
		GUILayout.BeginHorizontal();
		GUILayout.Label("ARTIST CODE", rightLabelStyle);
		// Input pattern used throughout: the stored value is shown, and the new text is saved only
		// when it parses. Typing "12a", or 40000 (past Int16.MaxValue), fails, leaves artistCode
		// unchanged, and the field shows the old value again on the next pass.
		if (Int16.TryParse(GUILayout.TextArea(artistCode.ToString()), out shortValue))
		{
			artistCode = shortValue;
		}
		GUILayout.EndHorizontal();

		//ChangeProfileImage
		if (GUILayout.Button("Account.changeProfileImage"))
		{
			Account.changeProfileImage((handle)=>
			{
			}, this.artistCode);
		}

		GUILayout.Space(10);
		GUILayout.Label("Change Nickname");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CHANGE NICKNAME", rightLabelStyle);
		newNickname = GUILayout.TextArea(newNickname);
		GUILayout.EndHorizontal();

		//IsValidNickname
		if (GUILayout.Button("Account.isValidNickname"))
		{
			Account.isValidNickname((handle)=> {
				
			}, newNickname);
		}

		//ChangeNickname
		if (GUILayout.Button("Account.changeNickname"))
		{	
			// The callback ignores the handle and copies newNickname into the stored nickname
			// whenever the response arrives.
			Account.changeNickname((handle)=> {
				this.nickname = newNickname;
				
			}, newNickname);
		}

		GUILayout.Space(10);
		GUILayout.Label("Get User Data");
		GUILayout.BeginHorizontal();
		GUILayout.Label("SEARCH USER OBJECT ID", rightLabelStyle);
		// Same parse-then-save pattern with a long ID.
		if (long.TryParse(GUILayout.TextArea(searchUserObjectID.ToString()), out longValue))
		{
			searchUserObjectID = longValue;
		}
		GUILayout.EndHorizontal();

		//GetUserData
		if (GUILayout.Button("Account.getUserData"))
		{
			Account.getUserData((handle)=> {
				
			}, this.searchUserObjectID);
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label("SEARCH USER NICKNAME", rightLabelStyle);
		searchUserNickname = GUILayout.TextArea(searchUserNickname);
		GUILayout.EndHorizontal();

		//GetUserDataWithNickname
		if (GUILayout.Button("Account.getUserDataWithNickname"))
		{
			// Looks up a user by nickname; the returned info is not used here.
			Account.getUserDataWithNickname((handle, info)=> {

			}, this.searchUserNickname);
		}

		GUILayout.Space(10);
	}

	/// <summary>
	/// Card inventory inputs. The multi-equip, material and regist lists keep one PlayerPrefs key
	/// per row, suffixed with the row number.
	/// </summary>
	private long cardObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.cardObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.cardObjectId", value.ToString()); } }
	private short multiEquipCount { get { return (short)PlayerPrefs.GetInt("ClientMain.multiEquipCount", 0); } set { PlayerPrefs.SetInt("ClientMain.multiEquipCount", (int)value); } }
	/// <summary>
	/// Index 2 reads key "ClientMain.multiEquipObjectID.2"; a row never set returns 0.
	/// </summary>
	private long GetMultiEquipObjectID(int index) { return Int64.Parse(PlayerPrefs.GetString(string.Format("ClientMain.multiEquipObjectID.{0}", index), "0")); }
	private void SetMultiEquipObjectID(int index, long id) { PlayerPrefs.SetString(string.Format("ClientMain.multiEquipObjectID.{0}", index), id.ToString()); }
	private long materialCardObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.materialCardObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.materialCardObjectId", value.ToString()); } }
	private short materialCount { get { return (short)PlayerPrefs.GetInt("ClientMain.materialCount", 0); } set { PlayerPrefs.SetInt("ClientMain.materialCount", (int)value); } }
	private long GetMaterialCardObjectID(int index) { return Int64.Parse(PlayerPrefs.GetString(string.Format("ClientMain.materialCardObject.{0}", index), "0")); }
	private void SetMaterialCardObjectID(int index, long id) { PlayerPrefs.SetString(string.Format("ClientMain.materialCardObject.{0}", index), id.ToString()); }
	private long unequipCardObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.unequipCardObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.unequipCardObjectId", value.ToString()); } }
	private long upgradeCardObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.upgradeCardObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.upgradeCardObjectId", value.ToString()); } }
	private long intensifyCardObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.intensifyCardObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.intensifyCardObjectId", value.ToString()); } }
	private long sellCardObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.sellCardObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.sellCardObjectId", value.ToString()); } }

	/// <summary>
	/// Card inventory tab: equip, multi-equip, unequip, upgrade, intensify and sell, each with its
	/// own saved card ID.
	/// </summary>
	void DrawCardInventory(short shortValue, int intValue, long longValue)
	{
		GUILayout.Space(10);
		GUILayout.Label("Equip");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CARD OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(cardObjectId.ToString()), out longValue))
		{
			cardObjectId = longValue;
		}
		GUILayout.EndHorizontal();
		if (GUILayout.Button("CardInventory.equip"))
		{
			CardInventory.equip((handle)=>{
			}, this.cardObjectId);
		}

		GUILayout.Space(10);
		GUILayout.Label("MultiEquip");
		GUILayout.BeginHorizontal();
		GUILayout.Label("MULTI EQUIP COUNT", rightLabelStyle);
		// Row count for the list below; lowering it hides rows but keeps their stored keys, so
		// raising it again restores earlier IDs.
		if (Int16.TryParse(GUILayout.TextArea(multiEquipCount.ToString()), out shortValue))
		{
			multiEquipCount = shortValue;
		}
		GUILayout.EndHorizontal();
		// One text field per row; a count of 3 draws rows [0], [1] and [2].
		for (int n = 0; n < multiEquipCount; n++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("[{0}] OBJECT ID", n), rightLabelStyle);
			if (long.TryParse(GUILayout.TextArea(GetMultiEquipObjectID(n).ToString()), out longValue))
			{
				SetMultiEquipObjectID(n, longValue);
			}
			GUILayout.EndHorizontal();
		}
		if (GUILayout.Button("CardInventory.multiEquip"))
		{
			// The ID array is built from storage at click time, so it has exactly multiEquipCount
			// entries in row order.
			long[] objectIds = new long[multiEquipCount];
			for (int n = 0; n < multiEquipCount; n++)
			{
				objectIds[n] = GetMultiEquipObjectID(n);
			}

			CardInventory.multiEquip((handle)=>{
			}, objectIds);
		}
		
		GUILayout.Space(10);
		GUILayout.Label("Unequip");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CARD OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(unequipCardObjectId.ToString()), out longValue))
		{
			unequipCardObjectId = longValue;
		}
		GUILayout.EndHorizontal();
		if (GUILayout.Button("CardInventory.unequip"))
		{
			CardInventory.unequip((handle)=>{
			}, this.unequipCardObjectId);
		}

		GUILayout.Space(10);
		GUILayout.Label("Upgrade");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CARD OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(upgradeCardObjectId.ToString()), out longValue))
		{
			upgradeCardObjectId = longValue;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("MATERIAL CARD OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(materialCardObjectId.ToString()), out longValue))
		{
			materialCardObjectId = longValue;
		}
		GUILayout.EndHorizontal();

		if (GUILayout.Button("CardInventory.upgrade"))
		{
			// Sends the target card, a fixed 1, and the single material card ID.
			CardInventory.upgrade((handle, intensifyContext)=>{
			}, this.upgradeCardObjectId, 1, this.materialCardObjectId);
		}

		GUILayout.Space(10);
		GUILayout.Label("Intensify");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CARD OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(intensifyCardObjectId.ToString()), out longValue))
		{
			intensifyCardObjectId = longValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("MATERIAL COUNT", rightLabelStyle);
		// Sizes the material list used by intensify, with the same row pattern as multi-equip.
		if (Int16.TryParse(GUILayout.TextArea(materialCount.ToString()), out shortValue))
		{
			materialCount = shortValue;
		}
		GUILayout.EndHorizontal();
		for (int n = 0; n < materialCount; n++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("[{0}] MATERIAL OBJECT ID", n), rightLabelStyle);
			if (long.TryParse(GUILayout.TextArea(GetMaterialCardObjectID(n).ToString()), out longValue))
			{
				SetMaterialCardObjectID(n, longValue);
			}
			GUILayout.EndHorizontal();
		}
		if (GUILayout.Button("CardInventory.intensify"))
		{
			// Collects materialCount stored material IDs; the intensify call passes two fixed 1
			// values before them.
			long[] objectIds = new long[materialCount];
			for (int n = 0; n < materialCount; n++)
			{
				objectIds[n] = GetMaterialCardObjectID(n);
			}

			CardInventory.intensify((handle, intensifyContext)=>{
			}, this.intensifyCardObjectId, 1, 1, objectIds);
		}

		GUILayout.Space(10);
		GUILayout.Label("Sell");
		GUILayout.BeginHorizontal();
		GUILayout.Label("CARD OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(sellCardObjectId.ToString()), out longValue))
		{
			sellCardObjectId = longValue;
		}
		GUILayout.EndHorizontal();
		if (GUILayout.Button("CardInventory.sell"))
		{
			CardInventory.sell((handle)=>{
			}, this.sellCardObjectId);
		}

		GUILayout.Space(10);
	}

	/// <summary>
	/// Game tab inputs; the defaults (score 1234, five of each judgement, combo 10) fill the
	/// stage-complete form on first use.
	/// </summary>
	private short tutorialStep { get { return (short)PlayerPrefs.GetInt("ClientMain.tutorialStep", 0); } set { PlayerPrefs.SetInt("ClientMain.tutorialStep", (int)value); } }
	private short musicCode { get { return (short)PlayerPrefs.GetInt("ClientMain.musicCode", 0); } set { PlayerPrefs.SetInt("ClientMain.musicCode", (int)value); } }
	private Difficult difficult { get { return (Difficult)PlayerPrefs.GetInt("ClientMain.difficult", 0); } set { PlayerPrefs.SetInt("ClientMain.difficult", (int)value); } }
	private int totalScore { get { return PlayerPrefs.GetInt("ClientMain.totalScore", 1234); } set { PlayerPrefs.SetInt("ClientMain.totalScore", value); } }
	private short missCount { get { return (short)PlayerPrefs.GetInt("ClientMain.missCount", 5); } set { PlayerPrefs.SetInt("ClientMain.missCount", (int)value); } }
	private short goodCount { get { return (short)PlayerPrefs.GetInt("ClientMain.goodCount", 5); } set { PlayerPrefs.SetInt("ClientMain.goodCount", (int)value); } }
	private short perfectCount { get { return (short)PlayerPrefs.GetInt("ClientMain.perfectCount", 5); } set { PlayerPrefs.SetInt("ClientMain.perfectCount", (int)value); } }
	private short sperfectCount { get { return (short)PlayerPrefs.GetInt("ClientMain.sperfectCount", 5); } set { PlayerPrefs.SetInt("ClientMain.sperfectCount", (int)value); } }
	private short maxCombo { get { return (short)PlayerPrefs.GetInt("ClientMain.maxCombo", 10); } set { PlayerPrefs.SetInt("ClientMain.maxCombo", (int)value); } }
	/// <summary>
	/// Stored as the text "True" or "False" and read with bool.Parse.
	/// </summary>
	private bool isChallenge { get { return bool.Parse(PlayerPrefs.GetString("ClientMain.isChallenge", bool.FalseString)); } set { PlayerPrefs.SetString("ClientMain.isChallenge", value.ToString()); } }

	/// <summary>
	/// Game tab: tutorial steps, stage status, stage start and stage completion with a full score
	/// breakdown.
	/// </summary>
	void DrawGame(short shortValue, int intValue, long longValue)
	{
		GUILayout.Space(10);
		GUILayout.Label("Tutorial Complete");
		GUILayout.BeginHorizontal();
		GUILayout.Label("TUTORIAL STEP", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(tutorialStep.ToString()), out shortValue))
		{
			tutorialStep = shortValue;
		}
		GUILayout.EndHorizontal();

		//TutorialStepComplete
		if (GUILayout.Button("Game.tutorialComplete"))
		{
			Game.tutorialStepComplete((handle, list)=> {
				
			}, this.tutorialStep);
		}

		GUILayout.Space(10);
		GUILayout.Label("Get Stage Status");

		//getStageStatus
		if (GUILayout.Button("Game.getStageStatus"))
		{
			Game.getStageStatus((handle, challenge)=> {
				
			});
		}

		GUILayout.Space(10);
		GUILayout.Label("Stage Start");
		GUILayout.BeginHorizontal();
		GUILayout.Label("MUSIC CODE", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(musicCode.ToString()), out shortValue))
		{
			musicCode = shortValue;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("DEFFICULT", rightLabelStyle);
		// The difficulty is edited as its numeric value; C# lets any short be cast to Difficult,
		// even one with no named member.
		if (Int16.TryParse(GUILayout.TextArea(((short)difficult).ToString()), out shortValue))
		{
			difficult = (Difficult)shortValue;
		}
		GUILayout.EndHorizontal();
		//stageStart
		if (GUILayout.Button("Game.stageStart"))
		{
			// Music code and difficulty are sent as shorts.
			Game.stageStart((handle, challenge)=> {
				
			}, musicCode, (short)difficult);
		}


		GUILayout.Space(10);
		GUILayout.Label("Stage Complete");
		GUILayout.BeginHorizontal();
		GUILayout.Label("TOTAL SCORE", rightLabelStyle);
		if (Int32.TryParse(GUILayout.TextArea(totalScore.ToString()), out intValue))
		{
			totalScore = intValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("MISS", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(missCount.ToString()), out shortValue))
		{
			missCount = shortValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("GOOD", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(goodCount.ToString()), out shortValue))
		{
			goodCount = shortValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("PERFECT", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(perfectCount.ToString()), out shortValue))
		{
			perfectCount = shortValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("SUPER PERFECT", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(sperfectCount.ToString()), out shortValue))
		{
			sperfectCount = shortValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("MAX COMBO", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(maxCombo.ToString()), out shortValue))
		{
			maxCombo = shortValue;
		}
		GUILayout.EndHorizontal();

		// Checkbox whose value is saved right away and sent as the last stageComplete argument.
		isChallenge = GUILayout.Toggle(isChallenge, "Challenge Mode");
		//stageComplete
		if (GUILayout.Button("Game.stageComplete"))
		{
			// Sends the score fields in order, a fixed 0, then the challenge flag.
			Game.stageComplete((handle, list, count)=> {
				
			}, totalScore, missCount, goodCount, perfectCount, sperfectCount, maxCombo, 0, isChallenge);
		}
	}

	/// <summary>
	/// League tab with no inputs; the scratch parameters are unused.
	/// </summary>
	void DrawLeague(short shortValue, int intValue, long longValue)
	{
		if (GUILayout.Button("LeagueWeekly.getRank"))
		{
			LeagueWeekly.getRank((handle, rank)=> {
				
			});
		}

		if (GUILayout.Button("LeagueWeekly.getReward"))
		{
			LeagueWeekly.getWeeklyReward((handle, rank)=> {
				
			});
		}

		if (GUILayout.Button("LeagueWeekly.takeLeagueGiftAll"))
		{
			LeagueWeekly.takeLeagueGiftAll((handle, reward)=> {
				
			});
		}
	}

	private long messageObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.messageObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.messageObjectId", value.ToString()); } }
	private long deleteMessageObjectId { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.deleteMessageObjectId", "0")); } set { PlayerPrefs.SetString("ClientMain.deleteMessageObjectId", value.ToString()); } }

	/// <summary>
	/// Post box tab: claim one or all attachments, delete a message, and load notice and message
	/// lists.
	/// </summary>
	void DrawPostBox(short shortValue, int intValue, long longValue)
	{
		GUILayout.Label("Take Attachment");
		GUILayout.BeginHorizontal();
		GUILayout.Label("MESSAGE OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(messageObjectId.ToString()), out longValue))
		{
			messageObjectId = longValue;
		}
		GUILayout.EndHorizontal();
		if (GUILayout.Button("PostBox.takeAttachment"))
		{
			// Uses messageObjectId, separate from the ID used by delete below.
			PostBox.takeAttachment((handle, list)=> {
				
			}, this.messageObjectId);
		}

		if (GUILayout.Button("PostBox.takeAttachmentAll"))
		{
			PostBox.takeAttachmentAll((handle, list)=> {
				
			});
		}

		GUILayout.Space(10);
		GUILayout.Label("Delete");
		GUILayout.BeginHorizontal();
		GUILayout.Label("MESSAGE OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(deleteMessageObjectId.ToString()), out longValue))
		{
			deleteMessageObjectId = longValue;
		}
		GUILayout.EndHorizontal();
		//delete
		if (GUILayout.Button("PostBox.delete"))
		{
			PostBox.delete((handle)=> {
				
			}, this.deleteMessageObjectId);
		}

		GUILayout.Space(10);
		GUILayout.Label("Get Message List");
		//pullNoticeMessage
		if (GUILayout.Button("PostBox.pullNoticeMessage"))
		{
			PostBox.pullNoticeMessage((handle)=> {
				
			});
		}
		//getMessageList
		if (GUILayout.Button("PostBox.getMessageList"))
		{
			PostBox.getMessageList((handle)=> {
				
			});
		}

		GUILayout.Space(10);
	}

	/// <summary>
	/// Store item codes are separate for buying and gifting; the gift target is a user object ID.
	/// </summary>
	private short storeItemCode { get { return (short)PlayerPrefs.GetInt("ClientMain.storeItemCode", 0); } set { PlayerPrefs.SetInt("ClientMain.storeItemCode", (int)value); } }
	private short giftStoreItemCode { get { return (short)PlayerPrefs.GetInt("ClientMain.giftStoreItemCode", 0); } set { PlayerPrefs.SetInt("ClientMain.giftStoreItemCode", (int)value); } }
	private long targetUserObjectID { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.targetUserObjectID", "0")); } set { PlayerPrefs.SetString("ClientMain.targetUserObjectID", value.ToString()); } }

	/// <summary>
	/// Store tab. The buy buttons pass only an item code; the gift buttons further down reuse the
	/// same captions but call overloads that also take a target user and description.
	/// </summary>
	void DrawStore(short shortValue, int intValue, long longValue)
	{
		GUILayout.Space(10);
		GUILayout.Label("Get Buy Count (Recommend Item)");
		//getBuyCount
		if (GUILayout.Button("Store.getBuyCount"))
		{
			Store.getBuyCount((handle, list)=> {

			});
		}

		GUILayout.Space(10);
		GUILayout.Label("Buy Store Item");
		GUILayout.BeginHorizontal();
		GUILayout.Label("STORE ITEM CODE", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(storeItemCode.ToString()), out shortValue))
		{
			storeItemCode = shortValue;
		}
		GUILayout.EndHorizontal();
		//buyRecommendItem
		if (GUILayout.Button("Store.buyRecommendItem"))
		{
			// The four purchase buttons send the same storeItemCode, so the code must suit the
			// product kind of the button pressed.
			Store.buyRecommendItem((handle, list)=> {

			}, this.storeItemCode);
		}
		//buyCardPack
		if (GUILayout.Button("Store.buyCardPack"))
		{
			Store.buyCardPack((handle, list)=> {

			}, this.storeItemCode);
		}
		//buyHeadphone
		if (GUILayout.Button("Store.buyHeadphone"))
		{
			Store.buyHeadphone((handle, list)=> {

			}, this.storeItemCode);
		}
		//buyRhythmPoint
		if (GUILayout.Button("Store.buyRhythmPoint"))
		{
			Store.buyRhythmPoint((handle, list)=> {

			}, this.storeItemCode);
		}


		GUILayout.Space(10);
		GUILayout.Label("Send a Gift");
		GUILayout.BeginHorizontal();
		GUILayout.Label("STORE ITEM CODE", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(giftStoreItemCode.ToString()), out shortValue))
		{
			giftStoreItemCode = shortValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("TARGET USER OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(targetUserObjectID.ToString()), out longValue))
		{
			targetUserObjectID = longValue;
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("DESCRIPTION", rightLabelStyle);
		// Text field limited to 50 characters; the description is not saved between runs.
		description = GUILayout.TextField(description, 50);
		GUILayout.EndHorizontal();
		//sendGiftCardPack
		if (GUILayout.Button("Store.buyCardPack"))
		{
			// Gift overload: item code, receiving user ID and description, with a handle-only
			// callback.
			Store.buyCardPack((handle)=> {

			}, this.giftStoreItemCode, this.targetUserObjectID, this.description);
		}
		//sendGiftHeadphone
		if (GUILayout.Button("Store.buyHeadphone"))
		{
			Store.buyHeadphone((handle)=> {
				
			}, this.giftStoreItemCode, this.targetUserObjectID, this.description);
		}
		//sendGiftRhythmPoint
		if (GUILayout.Button("Store.buyRhythmPoint"))
		{
			Store.buyRhythmPoint((handle)=> {
				
			}, this.giftStoreItemCode, this.targetUserObjectID, this.description);
		}

		GUILayout.Space(10);
		GUILayout.Label("Buy Inven Expand");

		//buyInvenExpand
		if (GUILayout.Button("Store.buyInvenExpand"))
		{
			Store.buyInvenExpand((handle)=> {
				
			});
		}

		GUILayout.Space(10);
		GUILayout.Label("Get Purchase Event");

		//getPurchaseEvent
		if (GUILayout.Button("Store.getPurchaseEvent"))
		{
			Store.getPurchaseEvent((handle, list)=> {

			});
		}

		GUILayout.Space(10);
	}

	private int forceAttendanceDay { get { return PlayerPrefs.GetInt("ClientMain.forceAttendanceDay", 0); } set { PlayerPrefs.SetInt("ClientMain.forceAttendanceDay", value); } }

	/// <summary>
	/// Attendance tab: attendance info, daily check, and the combined comeback attendance
	/// get-and-take call.
	/// </summary>
	void DrawAttendance(short shortValue, int intValue, long longValue)
	{
		GUILayout.Space(10);

		//getAttendanceInfo
		if (GUILayout.Button("Attendance.getAttendanceInfo"))
		{
			Attendance.getAttendanceInfo((handle, info)=> {

			});
		}

		//checkAttendance
		if (GUILayout.Button("Attendance.checkAttendance"))
		{
			Attendance.checkAttendance((handle, list)=> {

			});
		}

		//comebackAttendanceGetAndTake
		if (GUILayout.Button("Attendance.comebackAttendanceGetAndTake"))
		{
			Attendance.comebackAttendanceGetAndTake((handle, status, list)=> {

			});
		}

		GUILayout.Space(10);
	}

	/// <summary>
	/// Card book inputs: the number of rows to register, per-row card IDs, and the user whose book
	/// is listed.
	/// </summary>
	private short registCardCount { get { return (short)PlayerPrefs.GetInt("ClientMain.registCardCount", 0); } set { PlayerPrefs.SetInt("ClientMain.registCardCount", (int)value); } }
	private long GetRegistCardObjectID(int index) { return Int64.Parse(PlayerPrefs.GetString(string.Format("ClientMain.registCardObjectID.{0}", index), "0")); }
	private void SetRegistCardObjectID(int index, long id) { PlayerPrefs.SetString(string.Format("ClientMain.registCardObjectID.{0}", index), id.ToString()); }
	private long cardBookTargetUserObjectID { get { return Int64.Parse(PlayerPrefs.GetString("ClientMain.cardBookTargetUserObjectID", "0")); } set { PlayerPrefs.SetString("ClientMain.cardBookTargetUserObjectID", value.ToString()); } }


	/// <summary>
	/// Card book tab: register several cards at once and list a user's card book.
	/// </summary>
	void DrawCardBook(short shortValue, int intValue, long longValue)
	{
		GUILayout.Space(10);
		GUILayout.Label("Regist");
		GUILayout.BeginHorizontal();
		GUILayout.Label("REGIST COUNT", rightLabelStyle);
		if (Int16.TryParse(GUILayout.TextArea(registCardCount.ToString()), out shortValue))
		{
			registCardCount = shortValue;
		}
		GUILayout.EndHorizontal();

		for (int n = 0; n < registCardCount; n++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("[{0}] OBJECT ID", n), rightLabelStyle);
			if (long.TryParse(GUILayout.TextArea(GetRegistCardObjectID(n).ToString()), out longValue))
			{
				SetRegistCardObjectID(n, longValue);
			}
			GUILayout.EndHorizontal();
		}

		//regist
		if (GUILayout.Button("CardBook.regist"))
		{
			// Collects registCardCount stored IDs in row order.
			long[] objectIds = new long[registCardCount];
			for (int n = 0; n < registCardCount; n++)
			{
				objectIds[n] = GetRegistCardObjectID(n);
			}

			// regist takes JSON text rather than an array; IDs 5 and 7 serialize as "[5,7]".
			string tempJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(objectIds);

			CardBook.regist((handle)=> {

			}, tempJsonString);
		}

		GUILayout.Space(10);
		GUILayout.Label("Get List");

		GUILayout.BeginHorizontal();
		GUILayout.Label("TARGET USER OBJECT ID", rightLabelStyle);
		if (long.TryParse(GUILayout.TextArea(cardBookTargetUserObjectID.ToString()), out longValue))
		{
			cardBookTargetUserObjectID = longValue;
		}
		GUILayout.EndHorizontal();

		//getList
		if (GUILayout.Button("CardBook.getList"))
		{
			CardBook.getList((handle, list)=> {

			}, this.cardBookTargetUserObjectID);
		}

		GUILayout.Space(10);
	}

	/// <summary>
	/// Macro inputs: nickname prefix, starting number, how many users to create, the saved
	/// credential JSON, and the email prefix for sign-up conversion.
	/// </summary>
	private string createUsersNicknamePrefix { get { return PlayerPrefs.GetString("ClientMain.createUsersNicknamePrefix", string.Empty); } set { PlayerPrefs.SetString("ClientMain.createUsersNicknamePrefix", value); } }
	private int createStartIndex { get { return PlayerPrefs.GetInt("ClientMain.createStartIndex", 0); } set { PlayerPrefs.SetInt("ClientMain.createStartIndex", value); } }
	private int createUserCount { get { return PlayerPrefs.GetInt("ClientMain.createUserCount", 0); } set { PlayerPrefs.SetInt("ClientMain.createUserCount", value); } }
	private string loginUsersAuthJArray { get { return PlayerPrefs.GetString("ClientMain.loginUsersAuthJArray", string.Empty); } set { PlayerPrefs.SetString("ClientMain.loginUsersAuthJArray", value); } }
	private string signupEmailPrefix { get { return PlayerPrefs.GetString("ClientMain.signupEmailPrefix", string.Empty); } set { PlayerPrefs.SetString("ClientMain.signupEmailPrefix", value); } }

	/// <summary>
	/// Macro tab: bulk account creation, batch login with a weekly-league query, and batch login
	/// with conversion to LOCAL credentials.
	/// </summary>
	void DrawMacro(short shortValue, int intValue, long longValue)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("CREATE USER NICKNAME (PREFIX)", rightLabelStyle);
		createUsersNicknamePrefix = GUILayout.TextArea(createUsersNicknamePrefix);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("CREATE START INDEX", rightLabelStyle);
		if (Int32.TryParse(GUILayout.TextArea(createStartIndex.ToString()), out intValue))
		{
			createStartIndex = intValue;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("CREATE USER COUNT", rightLabelStyle);
		if (Int32.TryParse(GUILayout.TextArea(createUserCount.ToString()), out intValue))
		{
			createUserCount = intValue;
		}
		GUILayout.EndHorizontal();

		if (GUILayout.Button("CREATE USERS"))
		{
			// Emptied first so the JSON written at the end holds only accounts from this run.
			userAuthList.Clear();

			// Queues the creation coroutine with CoroutineTaskManager rather than running it
			// inside OnGUI.
			CoroutineTaskManager.AddTask(CreateUserTask());
		}

		GUILayout.BeginVertical();
		GUILayout.Label("BATCH LOGIN USERS (JSON ARRAY)");
		// Filled by the macro coroutines and editable by hand; the batch buttons read it as a JSON
		// array of AuthData objects.
		loginUsersAuthJArray = GUILayout.TextArea(loginUsersAuthJArray);
		GUILayout.EndVertical();
		
		if (GUILayout.Button("LOGIN AND WEEKLY LEAGUE BATCH"))
		{
			// Parses the text as a JArray and converts it to AuthData[]; each object needs auth,
			// accountCode and accessToken fields.
			AuthData[] authDatas = ((Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(loginUsersAuthJArray)).ToObject<AuthData[]>();
			// Logs in each account in turn and runs BatchLeagueWeeklyTask after each successful
			// login.
			CoroutineTaskManager.AddTask(BatchLoginTask(authDatas, BatchLeagueWeeklyTask));
		}

		GUILayout.BeginVertical();
		GUILayout.Label("EMAIL PREFIX");
		signupEmailPrefix = GUILayout.TextArea(signupEmailPrefix);
		GUILayout.EndVertical();

		if (GUILayout.Button("LOGIN AND SIGN-UP"))
		{
			// Emptied because BatchSignupTask adds each account's new LOCAL credentials, which
			// replace the JSON once the batch ends.
			userAuthList.Clear();

			AuthData[] authDatas = ((Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(loginUsersAuthJArray)).ToObject<AuthData[]>();
			// Logs in each account in turn and runs BatchSignupTask after each successful login.
			CoroutineTaskManager.AddTask(BatchLoginTask(authDatas, BatchSignupTask));
		}
	}

	
	/// <summary>
	/// Creates createUserCount accounts one at a time, numbered from createStartIndex; prefix
	/// "bot", start 10 and count 3 give nicknames bot_11, bot_12 and bot_13.
	/// </summary>
	private IEnumerator CreateUserTask()
	{
		// Exclusive upper bound of the loop; a count of 0 or less creates nothing.
		int maxCount = createStartIndex + createUserCount;

		for (int n = createStartIndex; n < maxCount; n++)
		{
			// Numbers are one-based: the nickname uses n + 1.
			string nickname = string.Format("{0}_{1}", createUsersNicknamePrefix, n + 1);
			// Captured by the callbacks; the loop below yields until one of them sets it, so only
			// one account is in flight at a time.
			bool isDone = false;

			Account.createAuthentication((handle, authInfo)=>
			{
				if (handle.isSucceed)
				{
					if (null != authInfo)
					{
						// Logs each generated user ID with its nickname.
						Debug.Log("USER:" + authInfo.userID + ", NICKNAME:" + nickname);
						// Second step, started only after authentication succeeds with a result;
						// it uses the fresh credentials and the Account tab's language.
						Account.createAccount((handle2)=>
						{
							isDone = true;
							// Added whatever the createAccount response was, since handle2 is not
							// checked.
							userAuthList.Add(new AuthData(authInfo.provider, authInfo.userID, authInfo.localPassword));
						}, authInfo.provider, authInfo.userID, authInfo.localPassword, nickname, (short)language, TEST_CHANNEL, true);
					}
					else
					{
						// A successful response without authentication info skips this number and
						// moves on.
						isDone = true;
					}
				}
				else
				{
					// A failed authentication request also skips this number.
					isDone = true;
				}
			});

			// Yields until a callback marks this account finished, then the for loop moves to the
			// next number.
			while (false == isDone)
			{
				yield return 0;
			}
		}

		// Stored only when something was collected, so a run where every account fails keeps the
		// previous JSON.
		if (null != userAuthList && 0 < userAuthList.Count)
		{
			loginUsersAuthJArray = Newtonsoft.Json.JsonConvert.SerializeObject(userAuthList.ToArray());
		}
	}
	
	/// <summary>
	/// Logs in each account in order, waiting for each response; after a successful login it runs
	/// the given per-account task to completion before the next login. Failed logins are skipped
	/// without running the task.
	/// </summary>
	private IEnumerator BatchLoginTask(AuthData[] accounts, Task callback)
	{
		for (int n = 0; n < accounts.Length; n++)
		{
			AuthProvider auth = accounts[n].auth;
			string accountCode = accounts[n].accountCode;
			string accessToken = accounts[n].accessToken;
			bool isDone = false;
			bool isSucceed = false;
			long? authObjectId = null;

			// Copies the handle's success flag and the returned auth object ID out of the callback
			// before marking it done.
			Account.login((handle, player, authObjectId_)=> {
				isSucceed = handle.isSucceed;
				isDone = true;
				authObjectId = authObjectId_;
			}, auth, accountCode, accessToken, TEST_CHANNEL, true, false, true);

			while(false == isDone) yield return 0;

			if (isSucceed)
			{
				// orderIndex is createStartIndex + n, so with start index 10 the first account
				// gets 10; the task's enumerator is stepped inline and its yields passed on, so it
				// finishes inside this coroutine.
				IEnumerator enumerator = callback(createStartIndex + n, authObjectId, accountCode, accessToken);
				while (enumerator.MoveNext()) yield return enumerator.Current;
			}
		}

		// After the batch the collected credentials, if any, replace the stored JSON; for the
		// sign-up batch these are the new LOCAL logins.
		if (null != userAuthList && 0 < userAuthList.Count)
		{
			loginUsersAuthJArray = Newtonsoft.Json.JsonConvert.SerializeObject(userAuthList.ToArray());
		}
	}

	/// <summary>
	/// Per-account step run by BatchLoginTask after a successful login, given the order number, the
	/// login's auth object ID and the credentials used.
	/// </summary>
	private delegate IEnumerator Task(int orderIndex, long? authObjectId, string acountCode, string accessToken);
	/// <summary>
	/// Requests the weekly rank for the account just logged in and waits for the response before
	/// returning.
	/// </summary>
	private IEnumerator BatchLeagueWeeklyTask(int orderIndex, long? authObjectId, string accountCode, string accessToken)
	{
		bool isDone = false;
		LeagueWeekly.getRank((handle, rank)=> {
			isDone = true;
		});
		while(false == isDone) yield return 0;
	}

	/// <summary>
	/// Switches the logged-in account to LOCAL credentials made from the email prefix and order
	/// number, then records them.
	/// </summary>
	private IEnumerator BatchSignupTask(int orderIndex, long? authObjectId, string accountCode, string accessToken)
	{
		bool isDone = false;

		// A login that returned no auth object ID sends 0.
		long tempAuthObjectId = null != authObjectId ? authObjectId.Value : 0;
		// The order number is one-based here: prefix "qa" with orderIndex 10 gives the local part
		// "qa11" before the fixed domain text.
		string newEmail = string.Format("{0}{1}@1.1", signupEmailPrefix, orderIndex + 1);
		// Every converted account gets this same fixed access token.
		string newAccessToken = "111111";
		Account.changeAuthentication((handle, list)=>
		{
			// Recorded whatever the response was, since the handle is not checked, and before
			// isDone is set so the entry exists when the batch writes its JSON.
			userAuthList.Add(new AuthData(AuthProvider.LOCAL, newEmail, newAccessToken));
			isDone = true;
		},tempAuthObjectId, accessToken, AuthProvider.LOCAL, newEmail, newAccessToken, TEST_CHANNEL);
		
		while (false == isDone)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// Closes the sequence system and then the system bridge, the reverse of their opening order.
	/// </summary>
	void OnDestroy()
	{
		SEQ.seq.seq_close();
		SystemBridgeCS.Close();
		Debug.Log("CLOSE");
	}
}
