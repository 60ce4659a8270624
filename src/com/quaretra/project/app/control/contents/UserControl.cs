/*
 * Keeps the signed-in player's account state in one static place and turns server account calls
 * into local updates. Open stores the Player, prepares the per-user item data and storages, opens
 * the dependent controls and broadcasts every account topic so listeners read fresh values. Nearly
 * every accessor checks IsOpened and returns a neutral value (0, -1, empty, null) when no player
 * is loaded. Each setter writes into Me and then notifies a topic string. Each server wrapper
 * updates local fields only after the handle reports success and maps the server's error codes to
 * API_RESULT values. The Prefs nested class adds the player's object ID in front of local
 * preference keys.
 */
using Ext;
using Ext.Async;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using com.quaretra.project.app.control.based;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;
using Ext.Event;

using System;
using UnityEngine;

namespace com.quaretra.project.app.control.contents {
    public class UserControl {
        private const string CLASSNAME = "UserControl";
		
		/// <summary>
		/// Automatic headphone recharge only runs while the combined free and paid count is below
		/// this cap.
		/// </summary>
		public static int MaxRechagableHeadphone = 5;
        /// <summary>
        /// Recharge period: 1000*60*5 = 300000 ms, so one free headphone is added every five
        /// minutes.
        /// </summary>
        public static long HeadphoneChargeTermMs = 1000*60*5;
        public static int InitMaxCardInvenCount = 200;
        public static int MaxCardInvenExpandCount = 300;

        /// <summary>
        /// Diamonds charged by ChangeNickname when the player has no nickname changer left.
        /// </summary>
        public static int NicknameChangeDiamondCost = 50;

        /// <summary>
        /// Backing field for HeadphoneRemainingTimeMs. Close sets it to -1 directly, because the
        /// public setter ignores writes once Me is null.
        /// </summary>
        private static long HeadphoneRemainingTimeMs_;

        public static bool IsOpened { get { return null != Me; } }

        /// <summary>
        /// Close runs first, so reopening with a different player drops the previous player's
        /// storages and controls. Me must be set before the storages and controls open and before
        /// UpdateHeadphone runs, because those paths go through IsOpened.
        /// </summary>
        public static void Open(Player player) {
            Close();

            Me = player;
            UserItemInit();
            // All three storages are tagged "Account". That tag is what lets Close release them
            // with one DisposeAllByTag call.
            Storage<short, Record>.Open(null, (Record v) => { return v.musicID; }, "Account");

            Storage<long, Card>.Open(null, (Card v) => { return v.objectID; }, "Account");

            Storage<long, Message>.Open(null, (Message v) => { return v.objectID; }, "Account");

            ProvideControl.Open();
            MusicRankingControl.Open();
			TutorialControl.Open();
            AttendanceSystemControl.Open();
            
            // Brings free headphones up to date for the time spent offline before the headphone
            // topics below are broadcast.
            UpdateHeadphone();

            // The topic list is fired with no payload, so any view that listens on one of these
            // strings reloads its value from the properties here.
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.profile");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.league");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.emblem");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.diamond");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.rhythmpoint");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.dalcomcoin");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone");
            BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.remainingtime");

            // 언어가 다르면 변경(최초 접속시)
            if ((short)player.language != LocaleControl.LanguageCode) ChangeLanguage(LocaleControl.LanguageCode, null);
        }

        /// <summary>
        /// Does nothing when no player is open, so repeated calls are harmless. Me is cleared
        /// first, so every accessor already returns its closed value while the dependent controls
        /// shut down.
        /// </summary>
        public static void Close() {
            if (IsOpened) {
                Me = null;
				TutorialControl.Close();
                MusicRankingControl.Close();

                InventoryControl.Close();
                ProvideControl.Close();
                AttendanceSystemControl.Close();
                DisposeMap.DisposeAllByTag("Account");
                HeadphoneRemainingTimeMs_ = -1;

                // Cleared so that the next UpdateMyEffects call starts from a new set.
                AvaliableBeginnerProducts = null;
            }
        }

        /// <summary>
        /// Used as a set of owned profile image codes. Only the keys are read, and the stored value
        /// is always 1.
        /// </summary>
        static Dictionary<int, int> ownProfileMap = new Dictionary<int, int>();
        public static Player Me {
            get; private set;
        }
        public static PlayerItem Item {
            get; private set;
        }
        /// <summary>
        /// Replaces the whole PlayerItem and gives it an empty selectCard map. Open calls it for
        /// each new player.
        /// </summary>
        public static void UserItemInit()
        {
            Item = new PlayerItem();
            Item.selectCard = new Dictionary<int, SelectCardCount>();
        }
        /// <summary>
        /// Returns 0 when no player is open or the code has no entry, so callers cannot tell a
        /// missing entry from a zero count.
        /// </summary>
        public static long FindSelectCardCount(int code)
        {
            SelectCardCount count;
            if (IsOpened)
            {
                if (Item.selectCard.TryGetValue(code, out count) == true)
                {
                    return count.count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Does nothing when the code has no entry. A negative count can lower the value, but the
        /// result is clamped so it never goes below 0.
        /// </summary>
        public static void AddSelectCardCount(int code,int count)
        {
            SelectCardCount temp;
            if(IsOpened&&Item.selectCard.TryGetValue(code,out temp) == true)
            {
                temp.count = temp.count + count;
                if(temp.count < 0)
                {
                    temp.count = 0;
                }
            }
        }
        /// <summary>
        /// Returns -1 when closed. Prefs never builds keys in that state because each of its
        /// methods checks IsOpened first.
        /// </summary>
        public static long ObjectID { get { return (!IsOpened ? -1 : Me.objectID); } }

        public static System.DateTime LastLoginTime { get { return (!IsOpened ? SystemExtension.DateNone : Me.lastLogin.MsToDateTime()); } }

        public static string Nickname {
            get { return !IsOpened ? string.Empty : Me.nickname; }
            set { if (IsOpened) { Me.nickname = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname"); } }
        }

        public static int NicknameChanger {
            get { return !IsOpened ? 0 : Me.nicknameChanger; }
            set { if (IsOpened) { Me.nicknameChanger = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.nickname.changer"); } }
        }

        /// <summary>
        /// Only asks the server and changes no local state. -5000 maps to Duplicated, -5001 to
        /// BadNickname and any other failure code to Except.
        /// </summary>
        public static void ValidNickname(string nickname, System.Action<API_RESULT> callback) {
            if (IsOpened) {
                Account.isValidNickname((handle) => {
                    if (handle.isSucceed) {
                        if (callback != null) callback(API_RESULT.Ok);
                    } else {
                        switch (handle.code) {
                            case -5000: if (callback != null) callback(API_RESULT.Duplicated); break;
                            case -5001: if (callback != null) callback(API_RESULT.BadNickname); break;
                            default: if (callback != null) callback(API_RESULT.Except); break;
                        }
                    }
                }, nickname);
            } else {
                if (callback != null) callback(API_RESULT.NotLogin);
            }
        }

        /// <summary>
        /// On success the nickname change is paid for locally. A free changer is used first; only
        /// when NicknameChanger is 0 or less is NicknameChangeDiamondCost taken through
        /// DecreaseDiamond, which spends free diamonds before paid ones. Error codes map the same
        /// way as in ValidNickname.
        /// </summary>
        public static void ChangeNickname(string nickname, System.Action<API_RESULT> callback) {
            if (IsOpened) {
                Account.changeNickname((handle) => {
                    if (handle.isSucceed) {
                        Nickname = nickname;

                        if (0 < NicknameChanger) {
                            NicknameChanger--;
                        } else {
                            int cost = NicknameChangeDiamondCost;
                            DecreaseDiamond(cost);
                            TrackingControl.TrackEvent("01_economy", "05_useDiamond", "normal", null, "quantity", cost, "buyNicknameChanger", cost);
                        }

                        TrackingControl.TrackEvent("02_information", "changeNickname", null, null, "quantity", 1);

                        if (callback != null) callback(API_RESULT.Ok);
                    } else {
                        switch (handle.code) {
                            case -5000: if (callback != null) callback(API_RESULT.Duplicated); break;
                            case -5001: if (callback != null) callback(API_RESULT.BadNickname); break;
                            default: if (callback != null) callback(API_RESULT.Except); break;
                        }
                    }
                }, nickname);
            } else {
                if (callback != null) callback(API_RESULT.NotLogin);
            }
        }

        /// <summary>
        /// Reset to an empty set by UpdateMyEffects and to null by Close. No code here adds
        /// entries.
        /// </summary>
        public static HashSet<short> AvaliableBeginnerProducts {
            get; private set;
        }

        public enum UPDATE_MY_EFFECT_RESULT { Ok, Except }
        /// <summary>
        /// Resets AvaliableBeginnerProducts right away, then schedules OnUpdateMyEffects through
        /// CoroutineTaskManager.
        /// </summary>
        public static void UpdateMyEffects(System.Action<UPDATE_MY_EFFECT_RESULT, List<ProvideControl.Data>> callback) {
            AvaliableBeginnerProducts = new HashSet<short>();

            CoroutineTaskManager.AddTask(OnUpdateMyEffects(new CancellableSignal(() => { return (StoreControl.IsOpened == false); }), callback));
        }
        /// <summary>
        /// Yields once and then reports Ok with a null provide list. Callers must accept null for
        /// the list.
        /// </summary>
        private static IEnumerator OnUpdateMyEffects(CancellableSignal signal, System.Action<UPDATE_MY_EFFECT_RESULT, List<ProvideControl.Data>> callback) {
            List<ProvideControl.Data> provideList = null;
            yield return null;
            if (callback != null) callback(UPDATE_MY_EFFECT_RESULT.Ok, provideList);
        }

        public static Channel? Channel {
            get { return (!IsOpened) ? (Channel?)null : ((Channel?)Me.channel); }
        }

        /// <summary>
        /// Setting null falls back to VersionControl.BuildLanguage. LocaleControl.LanguageCode is
        /// updated even when no player is open, but Me and the broadcast only change while a player
        /// is open.
        /// </summary>
        public static Language? Language {
            get { return (!IsOpened) ? (Language?)null : ((Language?)Me.language); }
            set {
                Language lang = VersionControl.BuildLanguage;
                if (value.HasValue) lang = value.Value;
                LocaleControl.LanguageCode = (short)lang;
                if (IsOpened) {
                    Me.language = lang;
                    BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.language");
                }
            }
        }
        /// <summary>
        /// The local Language is set only after the server accepts the change. The tracking cohort
        /// is set after that, so it reads the LocaleControl value the setter just wrote.
        /// </summary>
        public static void ChangeLanguage(short language, System.Action<API_RESULT> callback) {
            if (IsOpened) {
                Account.changeLanguage((handle) => {
                    if (handle.isSucceed) {
                        Language = (Language)language;
                        TrackingControl.SetCustomCohort(4, LocaleControl.LanguageBuiltInType.ToString());
                        TrackingControl.SetTargetingData("Language", language);
                        if (callback != null) callback(API_RESULT.Ok);
                    } else {
                        if (callback != null) callback(API_RESULT.Except);
                    }
                }, language);
            } else {
                if (callback != null) callback(API_RESULT.NotLogin);
            }
        }

        /// <summary>
        /// Returns -1 both when closed and when the player has no profile code. AddOwnProfile
        /// ignores that same -1.
        /// </summary>
        public static int ProfileCode {
            get { return !IsOpened ? -1 : (Me.profileCode.HasValue ? Me.profileCode.Value : -1); }
            set { if (IsOpened) { Me.profileCode = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.profile"); } }
        }
        /// <summary>
        /// Profile-image overload: on success it records the code locally and sends analytics and
        /// targeting events.
        /// </summary>
        public static void ChangeProfileImage(ProfileControl.Data profile, System.Action<API_RESULT> callback) {
            if (IsOpened) {
                Account.changeProfileImage((handle) => {
                    if (handle.isSucceed) {
                        ProfileCode = profile.Code;

                        TrackingControl.TrackEvent("02_information", "accountInfomation", null, null, "changeProfileImage", 1);
                        TrackingControl.TrackEvent("02_information", "profileImgae", profile.AnalyticsData, null, "quantity", 1);
                        TrackingControl.SetTargetingData("Profile", profile.Code);

                        if (callback != null) callback(API_RESULT.Ok);
                    } else {
                        if (callback != null) callback(API_RESULT.Except);
                    }
                }, profile.Code);
            } else {
                if (callback != null) callback(API_RESULT.NotLogin);
            }
        }
        /// <summary>
        /// Artist overload: it uses the same server call keyed by artist.Code but sends no tracking
        /// events.
        /// </summary>
        public static void ChangeProfileImage(ArtistControl.Data artist, System.Action<API_RESULT> callback) {
            if (IsOpened) {
                Account.changeProfileImage((handle) => {
                    if (handle.isSucceed) {
                        ProfileCode = artist.Code;
                        if (callback != null) callback(API_RESULT.Ok);
                    } else {
                        if (callback != null) callback(API_RESULT.Except);
                    }
                }, artist.Code);
            } else {
                if (callback != null) callback(API_RESULT.NotLogin);
            }
        }

        public static bool IsOwnProfile(int code)
        {
            if(ownProfileMap.ContainsKey(code) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dictionary.Add throws if the code is already in the map, so callers must not add a code
        /// twice. -1 is skipped.
        /// </summary>
        public static void AddOwnProfile(int code)
        {
            if(code != -1)
            {
                ownProfileMap.Add(code, 1);
            }
        }

        /// <summary>
        /// Needs no open player. The owned set is cleared whether or not the request succeeded,
        /// then filled from the returned list; a null list leaves it empty. A repeated code in the
        /// list makes Add throw before the callback runs.
        /// </summary>
        public static void GetBuyProfile(System.Action<com.quaretra.project.client.Client.NetworkHandler> callback)
        {
            Account.getBuyProfileImage((handle,profileList)=> {
                ownProfileMap.Clear();
                if(profileList != null)
                {
                    foreach (int i in profileList)
                    {
                        ownProfileMap.Add(i, 1);
                    }
                }
                if (callback != null) callback(handle);
            });
        }

        public static TutorialStep TutorialStepValue {
            get { return !IsOpened ? TutorialStep.NONE : Me.tutorialStep; }
            set { if (IsOpened) { Me.tutorialStep = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.tutorialstep"); } }
        }

        /// <summary>
        /// Time of the last recharge in milliseconds. It has no broadcast, because UpdateHeadphone
        /// and UseHeadphone are what consume it.
        /// </summary>
        public static long LastHeadphoneChargeMs {
            get { return !IsOpened ? 0 : Me.lastHeadphoneCharge; }
            set { if (IsOpened) { Me.lastHeadphoneCharge = value; } }
        }

        /// <summary>
        /// Both headphone setters notify the account topic and the store topic, so store views
        /// refresh along with the profile.
        /// </summary>
        public static int PaidHeadphone {
            get { return !IsOpened ? 0 : Me.headphone; }
            set { if (IsOpened) { Me.headphone = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone"); BroadcastTunnel<string, object[]>.Notify("com.quaretra.store.user.headphone"); } }
        }
        public static int FreeHeadphone {
            get { return !IsOpened ? 0 : Me.freeHeadphone; }
            set { if (IsOpened) { Me.freeHeadphone = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.headphone"); BroadcastTunnel<string, object[]>.Notify("com.quaretra.store.user.headphone"); } }
        }
        /// <summary>
        /// The total counts free plus paid. The recharge cap in UpdateHeadphone is compared against
        /// this total.
        /// </summary>
        public static int Headphone { get { return !IsOpened ? 0 : Me.headphone + Me.freeHeadphone; } }
        /// <summary>
        /// Works on local copies and writes both back even when the balance is short. In that case
        /// both are drained to 0 and false is returned.
        /// </summary>
        public static bool DecreaseHeadphone(int amount) {
            int free = FreeHeadphone, paid = PaidHeadphone, decrease = amount;
            CalcDecrease(ref decrease, ref free, ref paid);
            FreeHeadphone = free;
            PaidHeadphone = paid;

            return 0 == decrease;
        }

        public static int MaxHeadphone = 9999;

        public static int PaidRhythmPoint {
			get { return !IsOpened ? 0 : Me.rhythmPoint; }
			set { if (IsOpened) { Me.rhythmPoint = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.rhythmpoint"); } }
        }
        public static int FreeRhythmPoint {
			get { return !IsOpened ? 0 : Me.freeRhythmPoint; }
			set { if (IsOpened) { Me.freeRhythmPoint = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.rhythmpoint"); } }
        }
        /// <summary>
        /// The total is free plus paid. DecreaseRhythmPoint spends free points first, using the
        /// same CalcDecrease rules as headphones.
        /// </summary>
        public static int RhythmPoint { get { return !IsOpened ? 0 : Me.rhythmPoint + Me.freeRhythmPoint; } }
        public static bool DecreaseRhythmPoint(int amount) {
            int free = FreeRhythmPoint, paid = PaidRhythmPoint, decrease = amount;
            CalcDecrease(ref decrease, ref free, ref paid);
            FreeRhythmPoint = free;
            PaidRhythmPoint = paid;
            
            return 0 == decrease;
        }
        /// <summary>
        /// Paid and free diamonds are stored in separate fields. Diamond gives the total, and
        /// DecreaseDiamond spends free before paid.
        /// </summary>
        public static int PaidDiamond {
			get { return !IsOpened ? 0 : Me.diamond; }
			set { if (IsOpened) { Me.diamond = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.diamond"); } }
        }
        public static int FreeDiamond {
			get { return !IsOpened ? 0 : Me.freeDiamond; }
			set { if (IsOpened) { Me.freeDiamond = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.diamond"); } }
        }
        public static int Diamond { get { return !IsOpened ? 0 : Me.diamond + Me.freeDiamond; } }
        public static bool DecreaseDiamond(int amount) {
            int free = FreeDiamond, paid = PaidDiamond, decrease = amount;
            CalcDecrease(ref decrease, ref free, ref paid);
            FreeDiamond = free;
            PaidDiamond = paid;

            return 0 == decrease;
        }

        /// <summary>
        /// Takes from free first and then from paid, and leaves in amount whatever could not be
        /// covered. Example: amount 7, free 5, paid 10 gives free 0, paid 8, amount 0. Example:
        /// amount 20, free 5, paid 10 gives free 0, paid 0 and amount 5 still unpaid. A pool that
        /// is 0 or negative is skipped.
        /// </summary>
        static private void CalcDecrease(ref int amount, ref int free, ref int paid) {
            if (0 < free) {
                if (free >= amount) {
                    free -= amount;
                    amount = 0;
                } else {
                    amount -= free;
                    free = 0;
                }
            }
            if (0 < paid) {
                if (paid >= amount) {
                    paid -= amount;
                    amount = 0;
                } else {
                    amount -= paid;
                    paid = 0;
                }
            }
        }

        /// <summary>
        /// Setting this broadcasts the card inventory expand topic.
        /// </summary>
        public static int CardInvenExpandCount {
			get { return !IsOpened ? 0 : Me.cardInvenExpandCount; }
			set { if (IsOpened) { Me.cardInvenExpandCount = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.cardinven.expand"); } }
        }

        public static int CardInvenMaxCount {
            get { return Me.maxCardInvenCount; }
            set { if (IsOpened) { Me.maxCardInvenCount = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.count"); } }
        }

        /// <summary>
        /// Time left until the next free headphone. UpdateHeadphone writes it on each
        /// recalculation.
        /// </summary>
        public static long HeadphoneRemainingTimeMs {
            get { return !IsOpened ? 0 : HeadphoneRemainingTimeMs_; }
            set { if (IsOpened) { HeadphoneRemainingTimeMs_ = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.remainingtime"); } }
        }
        
        public static System.DateTime HeadphoneRemainingTime {
			get { return !IsOpened ? SystemExtension.DateNone : HeadphoneRemainingTimeMs_.MsToDateTime(); }
		}

        /// <summary>
        /// Only recalculates outside the in-game, in-game loading, entry and title scenes, and only
        /// while the total is below MaxRechagableHeadphone. At or above the cap the clock is left
        /// alone.
        /// </summary>
        public static void UpdateHeadphone() {
            if (!IsOpened) return;

            if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame 
                || SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading
                || SceneControl.SceneId == SceneControl.SCENE_TYPE.Entry || SceneControl.SceneId == SceneControl.SCENE_TYPE.Title) {
                return;
            }

            if (Headphone < MaxRechagableHeadphone) {
                long now = TimeControl.CurrentTimeMs;
                long chargeTime = LastHeadphoneChargeMs + HeadphoneChargeTermMs;

                // Written before any charge is applied. When a charge is already due, this value
                // is zero or negative.
                HeadphoneRemainingTimeMs = chargeTime - now;

                if (chargeTime <= now) {
                    // chargeTerm works out to HeadphoneChargeTermMs. Example: total 2, last charge
                    // 0, now 700000: diff 700000, chargeCount 2, and 2+2 < 5, so two free are
                    // added and the last charge moves to 700000 - 100000 = 600000, which keeps the
                    // partly elapsed 100000 ms.
                    long chargeTerm = chargeTime - LastHeadphoneChargeMs, diff = now - LastHeadphoneChargeMs;
                    int chargeCount = (int)(diff / chargeTerm);
                    if (Headphone + chargeCount < MaxRechagableHeadphone) {
                        FreeHeadphone += chargeCount;
                        LastHeadphoneChargeMs = now - diff % chargeTerm;
                    } else {
                        // Otherwise free is set so that paid + free equals the cap, and the clock
                        // restarts at now. Example: paid 1, free 2, three charges due, so free
                        // becomes 4.
                        FreeHeadphone = MaxRechagableHeadphone - PaidHeadphone;
                        LastHeadphoneChargeMs = now;
                    }
                }
            }
        }

        /// <summary>
        /// Throws when the total is 0 or less. When the total is exactly at the cap, the recharge
        /// clock was idle, so it is restarted from now before spending, and the first free
        /// headphone arrives one full term later.
        /// </summary>
        public static void UseHeadphone(int headphoneCount) {
            if (Headphone <= 0) throw new System.Exception(string.Format("BAD LOGIC: UserControl.UseMyTicket = {0}", Headphone));

            if (Headphone == MaxRechagableHeadphone) {
                LastHeadphoneChargeMs = TimeControl.CurrentTimeMs;
            }
            DecreaseHeadphone(headphoneCount);
        }

		public static int PaidFenmevanCoin {
			get { return !IsOpened ? 0 : Me.fenmevanCoin; }
			set { if (IsOpened) { Me.fenmevanCoin = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.dalcomcoin"); } }
		}
		public static int FreeFenmevanCoin {
			get { return !IsOpened ? 0 : Me.freeFenmevanCoin; }
			set { if (IsOpened) { Me.freeFenmevanCoin = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.account.user.dalcomcoin"); } }
		}
		/// <summary>
		/// The total is free plus paid coins. Both setters notify the same coin topic that Open
		/// broadcasts.
		/// </summary>
		public static int FenmevanCoin { get { return !IsOpened ? 0 : Me.fenmevanCoin + Me.freeFenmevanCoin; } }
		/// <summary>
		/// amount is a value parameter, so passing it straight to CalcDecrease leaves the caller's
		/// variable unchanged. Free coins are spent first.
		/// </summary>
		public static bool DecreaseFenmevanCoin(int amount) {
            int free = FreeFenmevanCoin, paid = PaidFenmevanCoin;
            CalcDecrease(ref amount, ref free, ref paid);
            FreeFenmevanCoin = free;
            PaidFenmevanCoin = paid;

            return 0 == amount;
		}

        /// <summary>
        /// Setting this notifies the inventory theme-exchange refresh topic rather than an account
        /// topic.
        /// </summary>
        public static int ThemeChanger {
            get { return !IsOpened ? 0 : Me.themeChanger; }
            set { if (IsOpened) { Me.themeChanger = value; BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.themeexchange.refresh"); } }
        }

        /// <summary>
        /// Looks up another user by nickname and needs no open player. The user object is passed to
        /// the callback on every path. -5002 maps to UserNotFound.
        /// </summary>
        public static void GetUserInfo(string name, System.Action<API_RESULT, User> callback) {
            Account.getUserDataWithNickname((handle, user) => {
                if (handle.isSucceed) {
                    if (callback != null) callback(API_RESULT.Ok, user);
                } else {
                    switch (handle.code) {
                    case -5002:
                        if (callback != null) callback(API_RESULT.UserNotFound, user);
                        break;
                    default:
                        if (callback != null) callback(API_RESULT.Except, user);
                        break;
                    }
                }
            }, name);
        }

        /// <summary>
        /// On success it closes the local session and clears the stored login before invoking the
        /// callback. -3002 maps to AuthFailed and any other failure to Except.
        /// </summary>
        public static void Leave(bool isRegular, string password, System.Action<API_RESULT> callback) {
            Account.leave((handle) => {
                if (handle.isSucceed) {
                    Close();
                    LoginControl.ClearAccount();
                    TrackingControl.TrackEvent("02_information", "accountInfomation", null, null, "deleteAccount", 1);
                    if (callback != null) callback(API_RESULT.Ok);
                } else {
                    switch (handle.code) {
                    case -3002:
                        if (callback != null) callback(API_RESULT.AuthFailed);
                        break;
                    default:
                        if (callback != null) callback(API_RESULT.Except);
                        break;
                    }
                }
            }, LoginControl.Auth, LoginControl.AccountCode, password);
        }

        /// <summary>
        /// Wraps PlayerPrefs so that each player's keys stay separate on a shared device. Every
        /// method is a no-op, or returns its default or false, when no player is open.
        /// </summary>
        public static class Prefs {
            private static StringBuilder sb = null;
            /// <summary>
            /// Reuses one static builder, resetting its length for each call. Example: object ID 42
            /// and key "volume" give "42_volume".
            /// </summary>
            private static string ConvertKey(string key) {
                if (null == sb) sb = new System.Text.StringBuilder(256);
                sb.Length = 0;
                return sb.Append(UserControl.ObjectID).Append('_').Append(key).ToString();
            }
            /// <summary>
            /// Without forceSave, the value waits for PlayerPrefs' normal save.
            /// </summary>
            public static void SetString(string key, string value, bool forceSave = false) {
				if (UserControl.IsOpened) {
					UnityEngine.PlayerPrefs.SetString(ConvertKey(key), value);
					if (forceSave) UnityEngine.PlayerPrefs.Save();
				}
            }

            public static string GetString(string key, string defaultValue = null) {
				return UserControl.IsOpened ? UnityEngine.PlayerPrefs.GetString(ConvertKey(key), defaultValue) : defaultValue;
            }

            public static void SetInt(string key, int value, bool forceSave = false) {
				if (UserControl.IsOpened) {
					UnityEngine.PlayerPrefs.SetInt(ConvertKey(key), value);
					if (forceSave) UnityEngine.PlayerPrefs.Save();
				}
            }

            public static int GetInt(string key, int defaultValue = 0) {
				return UserControl.IsOpened ? UnityEngine.PlayerPrefs.GetInt(ConvertKey(key), defaultValue) : defaultValue;
            }

			public static void SetFloat(string key, float value, bool forceSave = false) {
				if (UserControl.IsOpened) {
					UnityEngine.PlayerPrefs.SetFloat(ConvertKey(key), value);
					if (forceSave) UnityEngine.PlayerPrefs.Save();
				}
			}

			public static float GetFloat(string key, float defaultValue = 0) {
				return UserControl.IsOpened ? UnityEngine.PlayerPrefs.GetFloat(ConvertKey(key), defaultValue) : defaultValue;
			}
			
			public static bool HasKey(string key) {
				return UserControl.IsOpened ? UnityEngine.PlayerPrefs.HasKey(ConvertKey(key)) : false;
			}
			
			/// <summary>
			/// Checks the prefixed key first so that only an existing entry is deleted.
			/// </summary>
			public static void DeleteKey(string key) {
				if (UserControl.IsOpened) {
					string keyStr = ConvertKey(key);
					if (UnityEngine.PlayerPrefs.HasKey(keyStr)) UnityEngine.PlayerPrefs.DeleteKey(keyStr);
				}
			}
        }
    }
}
