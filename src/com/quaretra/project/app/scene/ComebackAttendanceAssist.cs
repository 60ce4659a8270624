/*
 * Fetches comeback attendance data and, when an item exists, shows a popup listing each day's
 * reward. Claiming opens the provide flow. Afterward the process restarts if the date has changed
 * since the popup opened, and completes otherwise. Complete clears the shared ComebackItem and
 * Client.isComebackAttendance flag, then calls the callback once.
 */
using System.Collections.Generic;


using UnityEngine;

using Ext.String;

using com.quaretra.project.client;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.scene
{
    public class ComebackAttendanceAssist
    {
        public delegate void CompleteCallback();

        CompleteCallback completeCallback;

        static ComebackAttendanceAssist Instance = null;

        public static void Open(CompleteCallback callback = null)
        {
            if (ComebackAttendanceAssist.Instance == null)
                ComebackAttendanceAssist.Instance = new ComebackAttendanceAssist();
            // Set before Start, replacing any callback left from an earlier Open.
            ComebackAttendanceAssist.Instance.completeCallback = callback;

            ComebackAttendanceAssist.Instance.Start();
        }

        public static void Close()
        {
            ComebackAttendanceAssist.Instance = null;
        }

        void Start()
        {
            //1. 컴백 사인 정보를 가져와서 유효성 체크
            TrackingControl.FirstTimeExperience("Comeback");

            LoadingIndicator.Active();
            AttendanceSystemControl.ComebackAttendanceGetAndTake(delegate (API_RESULT result)
            {
                LoadingIndicator.Complete();

                // Ok with no item, Unavailable, ComebackRewardOver and every other result all
                // complete without showing a popup.
                switch (result)
                {
                    case API_RESULT.Ok:
                        // 컴백사인 데이터가 null이라면 정상 진행으로 넘긴다.
                        if (AttendanceSystemControl.ComebackItem == null)
                        {
                            Complete();
                            break;
                        }

                        // 오픈 시간 저장.
                        AttendanceSystemControl.ComebackLastOpenTime = TimeControl.CurrentTime;

                        OpenComebackAttendancePopup();
                        break;
                    case API_RESULT.Unavailable:
                    case API_RESULT.ComebackRewardOver:
                    default:
                        Complete();
                        break;
                }
            });
        }

        void OpenComebackAttendancePopup()
        {
            //2. 컴백사인 팝업을 오픈
            string[] tagSplit = AttendanceSystemControl.ComebackItem.ProvideList[0].Tag.Split('-');
            // The second '-' part of the first reward's tag is read as the 1-based current day, so
            // a tag like "x-3" gives 3. A tag without '-' or with a non-numeric part makes this
            // throw.
            int comebackIndex = int.Parse(tagSplit[1]);
            // The total day count is the length of RewardList, so the message reads, for example,
            // day 3 of 7.
            int totalComeback = AttendanceSystemControl.ComebackItem.RewardList.Count;

            ComebackAttendancePopup.Params p = new ComebackAttendancePopup.Params()
            {
                icon = LocaleControl.GetString(36011001),
                title = LocaleControl.GetString(36012001),
                message = string.Format(LocaleControl.GetString(36013001), comebackIndex, totalComeback),
                btnOkText = LocaleControl.GetString(36024001),
                backBtnLock = true,
                comebackIndex = comebackIndex,
                onClickedItemHandler = OnClickComeBackItem,
                itemListener = delegate (ComebackItemView view, int index)
                {
                    ComebackItemView.Params param = view.GetParam();
                    
                    PackageItem item = AttendanceSystemControl.ComebackItem.GetPackageItem(index);
                    // A missing package item yields a null parameter for that index.
                    if (item == null)
                        return null;

                    param.day = string.Format(LocaleControl.GetString(36013101), index + 1);
                    param.name = string.Format(LocaleControl.GetString(item.LocaleName), ((int)item.Quantity).ToCommaSeparatedStringI());
                    // A null icon type or quantity is replaced by short.MinValue.
                    param.iconType = (item.IconType != null) ? (short)item.IconType : short.MinValue;
                    param.iconPath = item.IconPath;
                    param.iconQuantity = (item.Quantity != null) ? (int)item.Quantity : short.MinValue;

                    var rewardCheck = AttendanceSystemControl.ComebackItem.RewardList[index];
                    // Example with comebackIndex 3: index 2 is marked Today even if already
                    // rewarded, index 0 with a reward is marked Check, and index 4 is marked None.
                    if(comebackIndex == (index + 1))
                    {
                        param.mask = ComebackItemView.MASK.Today;
                    }
                    else if(rewardCheck == true)
                    {
                        param.mask = ComebackItemView.MASK.Check;
                    }
                    else
                    {
                        param.mask = ComebackItemView.MASK.None;
                    }
                    return param;
                }
            };

            // Only OK completes; other results leave the flow waiting.
            ViewControl.OpenPopup("Custom/Popup_Comeback_Attendance", p, (pop, btn) => { if (btn.isOk) Complete(); });
        }
        

        void OnClickComeBackItem(object obj)
        {
            // Guards against a click arriving after Complete or a restart has cleared the item.
            if (AttendanceSystemControl.ComebackItem == null)
                return;

            List<ProvideControl.Data> dataList = AttendanceSystemControl.ComebackItem.ProvideList;
            if (dataList == null || dataList.Count <= 0)
                return;

            SoundFx.Play(AssetControl.SOUND_SELECT);

            // 보상 수령하기
            ProvideControl.Clear();
            ProvideControl.AddRewards(dataList, string.Empty);

            string icon = LocaleControl.GetString(36011001);
            string title = LocaleControl.GetString(36012001);
            string okBtnText = LocaleControl.GetString(36024001);
            ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.All, icon, title, okBtnText));

            ProvideControl.Open(delegate (bool use)
            {
                // 재호출이 필요한지 체크
                if (AttendanceSystemControl.ComebackLastOpenTime.Date < TimeControl.CurrentTime.Date)
                {
                    AttendanceSystemControl.ComebackItem = null;
                    Start();
                }
                else
                {
                    // 컴백사인 종료
                    Complete();
                }
            });
        }

        /// <summary>
        /// 출석체크 시스템을 완료하고 모든 오브젝트 날림.
        /// </summary>
        void Complete()
        {
            // Shared state is reset before the callback runs, so the callback sees no pending
            // comeback item.
            Client.isComebackAttendance = false;
            AttendanceSystemControl.ComebackItem = null;
            if (completeCallback != null)
                completeCallback();
            completeCallback = null;
        }
    }
}
