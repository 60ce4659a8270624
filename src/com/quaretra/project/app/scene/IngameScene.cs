/*
 * Runs one play session as a scene. OnOpen sets the view's difficulty and stops video, downloads
 * and background music. It locks rotation, pauses the client's dispose updates and decides whether
 * a challenge mission is pending. It then wires view events to state methods and enters the Ingame
 * state. A win goes through WriteResultData, which turns the view's judgement counts and scores
 * into GameControl results, money, stars and a record before opening the Result scene. Losses and
 * menu choices go through FireLeave, which waits for a fade-out before NextScene restores touch,
 * popups and video and opens the target scene; OnClose undoes OnOpen's touch, rotation and dispose
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
    public class IngameScene : control.based.Scene
    {
        #region State

        /// <summary>
        /// Each value is passed to SetState as an int by one of the SetState methods below or by
        /// the tutorial event handler.
        /// </summary>
        public enum STATE
        {
            Ingame,

            StageClear,
            ForceClear,
            ChallengeClear,

            Leave,
            Lobby,
            Retry,

            GameOver,
            DeprecatedInterface_TutorialClear,
        }

        #endregion
        #region Event.Callback

        public static SceneControl.SCENE_TYPE NoneNetworkNextScene;
        /// <summary>
        /// Static, so it is shared across scene instances. False means the current play counts as a
        /// challenge mission, so a loss calls ChallengeMission.GiveUp and a stage clear is reported
        /// as a challenge clear. True means there is nothing to give up.
        /// </summary>
        public static bool IsDoneGiveUpChallenge = false;

        /// <summary>
        /// Target scene opened by the DEPRECATED_INTERFACE_TUTORIAL_NEXT2 event; defaults to Lobby.
        /// </summary>
        public static SceneControl.SCENE_TYPE DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Lobby;
        protected override void OnOpen()
        {
            // The cast throws if the attached view component is not an IngameView; every later
            // method relies on MainView being set here.
            MainView = (IngameView)MainViewComponent;
            // This loading data is cleared only after NextScene has opened the following scene.
            MainView.SetLoadingDatas(IngameLoadingScene.Datas);

            // Any difficulty other than these three leaves the view's difficulty unchanged.
            switch (GameControl.SelectedDifficult)
            {
                case Difficult.EASY: MainView.SetDifficult(IngameView.DIFFICULT_MODE.Easy); break;
                case Difficult.NORMAL: MainView.SetDifficult(IngameView.DIFFICULT_MODE.Normal); break;
                case Difficult.HARD: MainView.SetDifficult(IngameView.DIFFICULT_MODE.Hard); break;
            }

            // Keeps the device awake for the whole play session.
            util.SleepTimeoutWrapper.SetNeverSleep();

            Vdt.VideoTexture.Close();
            Ext.Unity3D.Cdn.WWWFile.StopTasks();

            BgmPlayer.StopAll();

            util.ScreenReducer.ResetResolution(Setting.Quality);

            // Multi-touch is enabled for play while UICamera touch and other processing is
            // switched off; NextScene switches these back.
            UnityEngine.Input.multiTouchEnabled = true;
            if (Startup.Instance)
            {
                Startup.Instance.MainUICamera.allowMultiTouch = true;
            }
            UICamera.EnableProcessTouch = false;
            UICamera.EnableProcessOthers = false;

            LockAutoRotate(true);

            // The previous flag is saved so that OnClose can restore it exactly rather than
            // forcing it to true.
            oldUpdateClientDispose = client.Client.NetworkHandler.updateDisposeEnabled;
            client.Client.NetworkHandler.updateDisposeEnabled = false;

            MusicControl.Data music = GameControl.SelectedMusic;
            // Popups stay hidden during play and are shown again on game over (USER_LOSE2) or in
            // NextScene.
            if (LoginControl.IsLogined)
            {
                Popup.Active = false;
            }

            // Decision table: an unlock mission on this music and difficulty gives true; otherwise
            // a challenge mission gives false; no mission gives true; with missions disabled or no
            // login it is always true.
            if (IngameView.EnableMission && LoginControl.IsLogined)
            {
                Popup.Active = false;

                if (GameControl.UnlockMission.IsMision(music, GameControl.SelectedDifficult))
                {
                    IsDoneGiveUpChallenge = true;
                }
                else
                {
                    if (GameControl.ChallengeMission.IsMision(music, GameControl.SelectedDifficult))
                    {
                        IsDoneGiveUpChallenge = false;
                    }
                    else
                    {
                        IsDoneGiveUpChallenge = true;
                    }
                }
            }
            else
            {
                IsDoneGiveUpChallenge = true;
            }

            // view event
            if (GameControl.IsSuperstarLeague)
            {
                MainView.GameOverNextButtonBox.color = ViewControl.SUPERSTAR_LEAGUE_COLOR;
            }
            // USER_WIN is the only shown event that reaches WriteResultData, through
            // SetStateStageClear.
            MainView.AddEvent((int)IngameView.EVENT.USER_WIN, (int eventId, GameObject go) =>
            {
                SetStateStageClear();
            });
            // Gives up a pending challenge before leaving, so leaving mid-play still closes the
            // mission.
            MainView.AddEvent((int)IngameView.EVENT.USER_LOSE1, (int eventId, GameObject go) =>
            {
                if (!IsDoneGiveUpChallenge)
                {
                    GameControl.ChallengeMission.GiveUp(null);
                }

                SetStateLeave();
            });
            // Game over: rotation and popups are freed first so the game-over popup can show. The
            // failure is then counted for the store and recorded for this music and difficulty,
            // and the over message is sent when the network is on.
            MainView.AddEvent((int)IngameView.EVENT.USER_LOSE2, (int eventId, GameObject go) =>
            {
                LockAutoRotate(false);

                Popup.Active = true;

                if (!IsDoneGiveUpChallenge)
                {
                    GameControl.ChallengeMission.GiveUp(null);
                }

                MainView.ShowGameOverPopup();
                SpecialStoreControl.Increase(PrintSight.INGAME, ActionType.GAME_OVER);
                GameControl.StageFailed(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);

                if (IngameView.EnableNetwork && LoginControl.IsLogined)
                {
                    SendOver();
                }
            });
            MainView.AddEvent((int)IngameView.EVENT.USER_LOSE3, (int eventId, GameObject go) =>
            {
                SetStateLobby();
            });
            MainView.AddEvent((int)IngameView.EVENT.USER_LOSE4, (int eventId, GameObject go) =>
            {
                SetStateRetry();
            });
            // Only raises a static flag on the view; nothing here changes state.
            MainView.AddEvent((int)IngameView.EVENT.DEPRECATED_INTERFACE_TUTORIAL_NEXT, (int eventId, GameObject go) =>
            {
                IngameView.IsTutorialNext = true;
            });
            // Records the tutorial clear state and goes back to the stored previous scene.
            MainView.AddEvent((int)IngameView.EVENT.DEPRECATED_INTERFACE_TUTORIAL_NEXT2, (int eventId, GameObject go) =>
            {
                SetState((int)STATE.DeprecatedInterface_TutorialClear);
                NextScene(DeprecatedInterface_AutoSyncPrevScene);
            });

            // Runs after every AddEvent so that no view event raised during or after loading is
            // missed.
            SetStateIngame();
        }
        protected override void OnClose()
        {
            // The base close runs first; the restores below only touch global input, screen and
            // network settings.
            base.OnClose();

            Startup startup = Startup.Instance;
            // Multi-touch is turned off only when Startup exists, because its camera is checked
            // through it.
            if (startup)
            {
                UnityEngine.Input.multiTouchEnabled = false;
                if (startup.MainUICamera)
                {
                    startup.MainUICamera.allowMultiTouch = false;
                }
            }

            LockAutoRotate(false);

            // Restores the value saved in OnOpen; this relies on OnOpen having run first.
            client.Client.NetworkHandler.updateDisposeEnabled = oldUpdateClientDispose;
            MiniAudioCS.Reset();

            // Asks SceneControl to run its GC update after this scene.
            SceneControl.IsUpdateGC = true;
        }
        /// <summary>
        /// Suspend and resume are passed straight to the view, which owns the play timing.
        /// </summary>
        protected override void OnAppSuspend()
        {
            MainView.AppSuspend();
        }
        protected override void OnAppResume()
        {
            MainView.AppResume();
        }

        #endregion
        #region Etc.

        private IngameView MainView;
        /// <summary>
        /// Needs MainView, a selected music with a group, and an inventory group item for that
        /// group. It fills the results opened from GameControl and calls callback synchronously at
        /// the end, so the caller's scene change happens after all results are written.
        /// </summary>
        private void WriteResultData(bool isCleared, bool isForceClear, bool isChallengeClear, Action callback)
        {
            IngameView view = MainView;
            MusicControl.Data music = GameControl.SelectedMusic;
            GroupControl.Data group = music.Group;

            InventoryControl.GroupItem inventoryGroupItem = InventoryControl.FindToGroupItem(music.GroupCode);
            Record record = GameControl.GetRecord(music.Code);

            GameControl.Results results = GameControl.OpenResults();
            results.IsStageClear = isCleared;
            results.IsForceClear = isForceClear;
            results.IsChallengeMode = isChallengeClear;
            results.MissCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.MISS];
            results.GoodCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.GOOD];
            results.PerfectCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.PERFECT];
            results.SPerfectCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.SUPER_PERFECT];
            results.NoteCount = view.PlayNoteCount;
            // Notes that got no judgement at all. For example, 500 notes with 10 miss, 40 good,
            // 150 perfect and 290 super perfect give 0; with 280 super perfect instead it gives
            // 10.
            results.NoneCount = view.PlayNoteCount - (results.MissCount + results.GoodCount + results.PerfectCount + results.SPerfectCount);
            results.MaxCombo = (int)view.ComboCountMax;
            results.LongExceptCount = view.LongExceptCount;
            results.StarMissCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.STAR_MISS];
            results.StarGoodCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.STAR_GOOD];
            results.StarPerfectCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.STAR_PERFECT];
            results.StarSPerfectCount = view.JudgementCount[(int)IngameView.JUDGEMENT_TYPE.STAR_SUPER_PERFECT];

            // Gem
            results.GemNormal = view.GemNormalTouch;
            results.GemSpecial = view.GemSpecialTouch;
            results.GemEvent1 = view.GemEve1Touch;
            results.GemEvent2 = view.GemEve2Touch;

            // Only score is used below; the perfect and total outputs are discarded.
            int perferctScore = 0;
            int score = 0;
            int totalScore = 0;
            view.Score.CalcIngameScore(out perferctScore, out score, out totalScore);

            List<double> memberScores = new List<double>(view.Score.MemberScores.Count);
            for (int i = 0; i < view.Score.MemberScores.Count; ++i)
            {
                memberScores.Add(view.Score.MemberScores[i]);
            }

            int expTotal = 0;

            // Both IngameScore and TotalScore take the plain ingame score; later money, leader
            // card and record all read TotalScore.
            results.IngameScore = score;
            results.TotalScore = score;
            // Index i pairs member score i with artist i and card i, so ArtistList and
            // CardItemList must be at least as long as MemberScores. Scores are truncated to int.
            // A member without a card (null CardItem) is left out of only the third list.
            for (int i = 0; i < memberScores.Count; ++i)
            {
                ArtistControl.Data artistData = group.ArtistList[i];
                InventoryControl.CardItem cardItem = inventoryGroupItem.CardItemList[i];
                results.CardScoresWithOrderIndex.Add(new CardScore((int)memberScores[i], artistData, cardItem));
                results.CardScoresWithScore.Add(new CardScore((int)memberScores[i], artistData, cardItem));
                if (cardItem != null)
                {
                    results.CardScoresWithExistsCard.Add(new CardScore((int)memberScores[i], artistData, cardItem));
                }
            }

            // Ascending by artist Index, ties by name, which keeps the group's fixed member order.
            results.CardScoresWithOrderIndex.Sort((CardScore l, CardScore r) =>
            {
                if (l.ArtistData.Index < r.ArtistData.Index)
                {
                    return -1;
                }
                else if (l.ArtistData.Index > r.ArtistData.Index)
                {
                    return 1;
                }
                else
                {
                    return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
                }
            });

            // Descending by score. Among equal scores, members with a card come before those
            // without, then higher grade, then higher level, then name as the final tiebreak.
            results.CardScoresWithScore.Sort((CardScore l, CardScore r) =>
            {
                if (l.Score > r.Score)
                {
                    return -1;
                }
                else if (l.Score < r.Score)
                {
                    return 1;
                }
                else
                {
                    if (l.CardItem != null && r.CardItem == null)
                    {
                        return -1;
                    }
                    else if (l.CardItem == null && r.CardItem != null)
                    {
                        return 1;
                    }
                    else if (l.CardItem != null && r.CardItem != null)
                    {
                        if (l.CardItem.Grade > r.CardItem.Grade)
                        {
                            return -1;
                        }
                        else if (l.CardItem.Grade < r.CardItem.Grade)
                        {
                            return 1;
                        }
                        else
                        {
                            if (l.CardItem.Level > r.CardItem.Level)
                            {
                                return -1;
                            }
                            else if (l.CardItem.Level < r.CardItem.Level)
                            {
                                return 1;
                            }
                        }
                    }

                    return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
                }
            });

            // Same order as above without the null checks, since this list only holds members with
            // a card.
            results.CardScoresWithExistsCard.Sort((CardScore l, CardScore r) =>
            {
                if (l.Score > r.Score)
                {
                    return -1;
                }
                else if (l.Score < r.Score)
                {
                    return 1;
                }
                else
                {
                    if (l.CardItem.Grade > r.CardItem.Grade)
                    {
                        return -1;
                    }
                    else if (l.CardItem.Grade < r.CardItem.Grade)
                    {
                        return 1;
                    }
                    else
                    {
                        if (l.CardItem.Level > r.CardItem.Level)
                        {
                            return -1;
                        }
                        else if (l.CardItem.Level < r.CardItem.Level)
                        {
                            return 1;
                        }
                    }

                    return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
                }
            });

            // The first entry is the best-scoring card after sorting; with no cards at all the
            // leader card is calculated from a null card.
            InventoryControl.CardItem maxLevelCardItem = 0 < results.CardScoresWithExistsCard.Count ? results.CardScoresWithExistsCard[0].CardItem : null;
            results.LeaderCard = GameControl.CalcLeaderCard(results.TotalScore, maxLevelCardItem);
            // The user's leader card is mirrored only when UserControl is open; a null result
            // clears it.
            if (UserControl.IsOpened)
            {
                if (results.LeaderCard != null)
                {
                    UserControl.Me.leaderCard = GameControl.ToLeaderCard(results.LeaderCard.Raw);
                }
                else
                {
                    UserControl.Me.leaderCard = null;
                }
            }

            #region Money

            // Judgement
            float judgement = IngameView.JudgementScoreSuperPerfect;
            // Picks the tier with the highest count among good, perfect and super perfect; ties go
            // to the better tier and misses are ignored. For example, good 40, perfect 150 and
            // super perfect 290 choose super perfect; good 150, perfect 150 and super perfect 100
            // choose perfect.
            if (results.PerfectCount > results.SPerfectCount)
            {
                if (results.GoodCount > results.PerfectCount)
                {
                    judgement = IngameView.JudgementScoreGood;
                }
                else
                {
                    judgement = IngameView.JudgementScorePerfect;
                }
            }
            else
            {
                if (results.GoodCount > results.SPerfectCount)
                {
                    judgement = IngameView.JudgementScoreGood;
                }
            }

            // Difficult
            int difficultBonus = GameControl.SelectedDifficult == Difficult.HARD ? GameControl.RPBonusHard : GameControl.SelectedDifficult == Difficult.NORMAL ? GameControl.RPBonusNormal : GameControl.RPBonusEasy;

            // Example with sample values: TotalScore 100000, RPBonusRevision 1000, RPBonus 5,
            // difficultBonus 10 and judgement 2 give 100 + 5 + 20 = 125.
            float ingameScore = (float)results.TotalScore / (float)GameControl.RPBonusRevision + GameControl.RPBonus + difficultBonus * judgement;
            float levelScore = ingameScore;
            int earnLevelMoney = Mathf.CeilToInt(levelScore);
            // Since levelScore equals ingameScore, earnMoney is round(2x) and the level bonus is
            // ceil(x). For x = 125.3 that gives 251 and 126, leaving pure money 125.
            int earnMoney = Mathf.RoundToInt(ingameScore + levelScore);
            int earnPureMoney = earnMoney - earnLevelMoney;

            results.GameMoney = earnPureMoney;
            results.GameMoneyLevelBonus = earnLevelMoney;

            #endregion

            // Marks the challenge as settled so a later loss in the same session does not call
            // GiveUp again.
            if (IsDoneGiveUpChallenge == false)
            {
                IsDoneGiveUpChallenge = true;
            }

            // Only the grade for the selected difficulty is filled; the other two stay null when
            // passed to SetRecord_ForClient.
            ScoreGrade? gradeNormal = null;
            ScoreGrade? gradeBad = null;
            ScoreGrade? gradeHell = null;

            // Miss rate as a percentage; zero misses short-circuit to 0, which also avoids
            // dividing by a zero NoteCount. For example, 10 misses out of 500 notes give 2.0.
            float missRate = results.MissCount == 0 ? 0 : (float)results.MissCount / (float)results.NoteCount * 100;
            // A force clear always gives 1 star. Otherwise thresholds are tried from 3 stars down,
            // and a rate above all three leaves StarCount as OpenResults set it.
            if (results.IsForceClear)
            {
                results.StarCount = 1;
            }
            else if (music.ThreeStarMaxMiss >= missRate)
            {
                results.StarCount = 3;
            }
            else if (music.TwoStarMaxMiss >= missRate)
            {
                results.StarCount = 2;
            }
            else if (music.OneStarMaxMiss >= missRate)
            {
                results.StarCount = 1;
            }

            // Superstar league plays store no grade or record here.
            if (!GameControl.IsSuperstarLeague)
            {
                // .Value throws if no grade maps from this star count and difficulty.
                ScoreGrade scoreGrade = GameControl.ToScoreGrade(results.StarCount, GameControl.SelectedDifficult).Value;
                switch (GameControl.SelectedDifficult)
                {
                    case Difficult.EASY: gradeNormal = scoreGrade; break;
                    case Difficult.NORMAL: gradeBad = scoreGrade; break;
                    case Difficult.HARD: gradeHell = scoreGrade; break;
                }

                // The record time stays 0 when TimeControl is not open.
                long nowTimeMs = 0;
                if (TimeControl.IsOpened)
                {
                    nowTimeMs = TimeControl.RealTimeMs;
                }
                results.IsNewRecord = GameControl.SetRecord_ForClient(music.Code, results.TotalScore, nowTimeMs, gradeNormal, gradeBad, gradeHell);
            }

            if (null != callback)
            {
                callback();
            }
        }
        /// <summary>
        /// Calls that repeat the current lock state return at once, so the saved flags are never
        /// overwritten by already-locked values.
        /// </summary>
        private void LockAutoRotate(bool on)
        {
            if (isLockAutorotate == on)
            {
                return;
            }

            isLockAutorotate = on;
            if (on == true)
            {
                // The four current flags must be saved before they are overwritten, or the unlock
                // below could not restore them.
                oldAutorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
                oldAutorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
                oldAutorotateToPortrait = Screen.autorotateToPortrait;
                oldAutorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;

                // Only the current landscape side stays allowed; if the screen is in a portrait
                // orientation, all four flags become false and rotation is fully frozen.
                Screen.autorotateToLandscapeLeft = (Screen.orientation == ScreenOrientation.LandscapeLeft);
                Screen.autorotateToLandscapeRight = (Screen.orientation == ScreenOrientation.LandscapeRight);
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
            }
            else
            {
                Screen.autorotateToLandscapeLeft = oldAutorotateToLandscapeLeft;
                Screen.autorotateToLandscapeRight = oldAutorotateToLandscapeRight;
                Screen.autorotateToPortrait = oldAutorotateToPortrait;
                Screen.autorotateToPortraitUpsideDown = oldAutorotateToPortraitUpsideDown;
            }
        }

        /// <summary>
        /// MainView.Load runs after the state is set, so the view loads while the scene is already
        /// in the Ingame state.
        /// </summary>
        private void SetStateIngame()
        {
            SetState((int)STATE.Ingame);
            MainView.Load();
        }
        private void SetStateStageClear()
        {
            SetState((int)STATE.StageClear);

            // A clear during a pending challenge is reported as a challenge clear.
            bool isChallengeClear = false;
            if (IsDoneGiveUpChallenge == false)
            {
                isChallengeClear = true;
            }

            WriteResultData(true, false, isChallengeClear, () =>
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }
        /// <summary>
        /// The force clear flag makes WriteResultData give exactly one star.
        /// </summary>
        private void SetStateForceClear()
        {
            SetState((int)STATE.ForceClear);
            WriteResultData(true, true, false, () =>
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }
        private void SetStateChallengeClear()
        {
            SetState((int)STATE.ChallengeClear);
            WriteResultData(true, false, true, () =>
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }
        /// <summary>
        /// Sends the over message before fading: a 0.6 second fade, then a further one-second wait,
        /// tracking and the Lobby scene.
        /// </summary>
        private void SetStateLeave()
        {
            SetState((int)STATE.Leave);

            if (IngameView.EnableNetwork && LoginControl.IsLogined)
            {
                SendOver();
            }

            FireLeave(() =>
            {
                Wait.Active(1f, true, (Wait.Data data) =>
                {
                    TrackingControl.Retention("Ingame_Leave");

                    NextScene(SceneControl.SCENE_TYPE.Lobby);
                });
            }, 0.6f);
        }
        /// <summary>
        /// Uses a shorter 0.4 second fade and goes straight to Lobby once it ends.
        /// </summary>
        private void SetStateLobby()
        {
            SetState((int)STATE.Lobby);
            FireLeave(() =>
            {
                TrackingControl.Retention("Ingame_Menu");

                NextScene(SceneControl.SCENE_TYPE.Lobby);
            }, 0.4f);
        }
        /// <summary>
        /// Retry returns to music selection; superstar league plays return to their own selection
        /// scene.
        /// </summary>
        private void SetStateRetry()
        {
            SetState((int)STATE.Retry);
            FireLeave(() =>
            {
                TrackingControl.Retention("Ingame_Next");

                if (GameControl.IsSuperstarLeague)
                {
                    NextScene(SceneControl.SCENE_TYPE.SelectMusicStar);
                }
                else
                {
                    NextScene(SceneControl.SCENE_TYPE.SelectMusic);
                }
            }, 0.4f);
        }
        /// <summary>
        /// Blocks input with the wait collider and starts a wait with a very long duration that
        /// checks each tick whether the fade has finished, then stops itself and runs callback
        /// once. A fadeOutTime of zero or less skips the fade, so the callback runs on the first
        /// check.
        /// </summary>
        private void FireLeave(Action callback, float fadeOutTime)
        {
            bool isFadeOut = false;
            if (0 < fadeOutTime)
            {
                Fade.Out(Color.black, fadeOutTime, () =>
                {
                    isFadeOut = true;
                }, -100f);
            }
            else
            {
                isFadeOut = true;
            }

            MainView.WaitCollider.gameObject.SetActive(true);
            Wait.ActiveWithProgress(999999f, false, (Wait.Data data) =>
            {
                if (isFadeOut)
                {
                    Wait.Stop(data);

                    if (null != callback)
                    {
                        callback();
                    }
                }
            });
        }

        /// <summary>
        /// Whether rotation is currently locked; it guards LockAutoRotate from saving twice.
        /// </summary>
        private bool isLockAutorotate = false;
        /// <summary>
        /// Autorotate flags saved by LockAutoRotate(true) and written back by
        /// LockAutoRotate(false).
        /// </summary>
        private bool oldAutorotateToLandscapeLeft;
        private bool oldAutorotateToLandscapeRight;
        private bool oldAutorotateToPortrait;
        private bool oldAutorotateToPortraitUpsideDown;
        private bool oldDefaultInvisibleScene = false;
        /// <summary>
        /// NetworkHandler.updateDisposeEnabled as it was before OnOpen disabled it.
        /// </summary>
        private bool oldUpdateClientDispose = false;
        /// <summary>
        /// Both SetStateLeave and the USER_LOSE2 handler may call SendOver; this flag makes only
        /// the first call pass the guard.
        /// </summary>
        private bool isAlreadySendOver = false;

        private void SendOver()
        {
            // Later calls return here, so the send step runs at most once per scene instance.
            if (isAlreadySendOver == true) return;

            isAlreadySendOver = true;
            if (IngameView.EnableNetwork && IngameView.EnableAnalytics)
            {
                MusicControl.Data music = GameControl.SelectedMusic;
                if (music == null) return;
            }
        }

        /// <summary>
        /// Turns off multi-touch and unloads the view before anything else, so no play input
        /// reaches a view that is being torn down.
        /// </summary>
        private void NextScene(SceneControl.SCENE_TYPE scene)
        {
            // touch control off
            UnityEngine.Input.multiTouchEnabled = false;
            Startup.Instance.MainUICamera.allowMultiTouch = false;

            MainView.Unload();

            // Without a login the app quits instead of opening the next scene.
            if (LoginControl.IsLogined)
            {
                Popup.Active = true;
                UICamera.EnableProcessTouch = true;
                UICamera.EnableProcessOthers = true;

                // Reopens the video texture and the target scene's background video that OnOpen
                // closed, then advances it by one 1/30 second step.
                Vdt.VideoTexture.Open(2);
                Vdt.VideoTexture.Update(1.0f / 30.0f);
                BackgroundVideo.Open((int)ViewControl.GetMovieType(scene), true);

                // Leaving for any scene but Result clears the selected hidden game and resets the
                // play mode to normal game.
                if (SceneControl.SCENE_TYPE.Result != scene)
                {
                    GameControl.SelectedHiddenGame = null;
                    GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;
                }

                // Loading data is cleared and the resolution reset with -1 only after the new
                // scene has opened.
                SetStateOpenScene(scene, null, () =>
                {
                    IngameLoadingScene.Datas.Clear();
                    util.ScreenReducer.ResetResolution(-1);
                });
            }
            else
            {
                SystemControl.Quit();
            }
        }
        #endregion
    }
}
