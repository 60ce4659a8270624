/*
 * Attendance popup that lays a month calendar over a fixed grid of cells and shows a streak gauge
 * with consecutive-day markers, all driven by callbacks in Params. OnBuild binds cell taps and
 * then calls Refresh. Refresh recomputes the streak markers and gauge target first, and only then
 * redraws the calendar, because the calendar's mask choice reads the streak values that the first
 * step stores. Update animates the gauge toward its target and checks off markers the fill passes.
 * PlayReceive plays the reward effect, then a coroutine waits for the animations and refreshes
 * both parts again, while isReceive gates the OK and back buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Async;
using System;
using System.Collections;
using System.Collections.Generic;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra;

namespace com.quaretra.project.app.view.popup
{
    public class AttendancePopup : Popup
    {
        /// <summary>
        /// Callbacks and texts supplied by the caller; every method reads them back through
        /// paramBuffer, so they must be filled before OnBuild runs.
        /// </summary>
        public class Params : Popup.Params
        {
            /// <summary>
            /// Receives the popup, the tapped cell's index and the day number computed for that
            /// index; that day is zero or negative for cells before the month's first weekday.
            /// </summary>
            public Action<AttendancePopup, int, int> onClickedItemHandler;
            public Action<AttendancePopup> onAutoReceive;

            /// <summary>
            /// Asked on OK before the month check; a true result makes OnClickOverride return false
            /// without asking the month callback.
            /// </summary>
            public Func<AttendancePopup, bool> noticeDayChanged;
            public Func<AttendancePopup, bool> noticeMonthChanged;

            /// <summary>
            /// The only source of the current date for all calendar and receive math in this popup.
            /// </summary>
            public Func<DateTime> timeFunc;
            /// <summary>
            /// Current streak length; markers whose day is at or below it are drawn checked.
            /// </summary>
            public Func<short> consecutiveCount;
            /// <summary>
            /// Divisor that spreads marker days across the gauge, and the value compared with the
            /// streak to pick the gauge target.
            /// </summary>
            public Func<int> lastConsecutive;



            public string consecutiveBonusText;
            public string infoText;

            public int monthValue;
            public string monthText;

            /// <summary>
            /// Build per-item parameters; the popup then overwrites position and state for markers,
            /// or state, mask and day for valid calendar cells.
            /// </summary>
            public Func<ConsecutionItemView, int, ConsecutionItemView.Params> consecutiveFunc;
            public Func<CalendarItemView, int, CalendarItemView.Params> calendarFunc;
        }

        /// <summary>
        /// column is the number of day cells per calendar row; row is the row count the default
        /// layout sizes are built for.
        /// </summary>
        [Serializable]
        private class Table
        {
            public int column;
            public int row;
        }

        #region Iinspector Variables
        [SerializeField]
        private Image background = null;
        [SerializeField]
        private Text bonus = null;


        [SerializeField]
        private Image gauge = null;
        /// <summary>
        /// Anchored x range of the markers; posConsMin is also the left edge of the fill when
        /// Update compares the fill with marker positions.
        /// </summary>
        [SerializeField]
        private float posConsMin = -434.25f;
        [SerializeField]
        private float posConsMax = 368.00f;

        [SerializeField]
        private int consecutionCount = 0;
        [SerializeField]
        private List<ConsecutionItemView> consecutionItems = null;

        [SerializeField]
        private Text monthValue = null;
        [SerializeField]
        private Text monthText = null;


        [SerializeField]
        private UICache containerFocus = null;
        [SerializeField]
        private UICache containerEffect = null;

        [SerializeField]
        private Text info = null;
        [SerializeField]
        private Table calendarArray = null;
        /// <summary>
        /// Only y is read here: the height change per calendar row, negative by default so that
        /// fewer weeks shorten the popup.
        /// </summary>
        [SerializeField]
        private Vector2 calendarInterval = new Vector2(124.0f, -97.0f);
        [SerializeField]
        private List<CalendarItemView> calendarItems = null;
        [SerializeField]
        private List<Image> calendarRowLines = null;
        [SerializeField]
        private List<Image> calendarColLines = null;
        [SerializeField]
        private Image touchArea = null;

        [SerializeField]
        private float calenderLineHeight = 0.0f;
        [SerializeField]
        private float contentsPaddingHeight = 50.0f;
        [SerializeField]
        private float defaultContentsHeight = 0.0f;

        [SerializeField]
        private float defaultBtnY = 0.0f;
        [SerializeField]
        private float defaultInfoY = 0.0f;

        /// <summary>
        /// Fill amount added per second of unscaled time, so Time.timeScale does not slow it.
        /// </summary>
        [SerializeField]
        private float fillSpeed = 0.2f;
        #endregion Iinspector Variables

        #region Member Variables
        /// <summary>
        /// Set when today's cell is drawn as a reward or when a receive finishes with isValid
        /// false; OK and back stay blocked while it is false.
        /// </summary>
        public bool isReceive = false;
        /// <summary>
        /// Today's cell, found by RefreshCalendar; OnClickOverride forwards the OK click to it.
        /// </summary>
        private CalendarItemView selectedCalendarItem = null;

        private float destFillAmount = 0.0f;
        private int lastConsecutive = 0;
        /// <summary>
        /// GetMaskStateOnCalendar reports Changed only when this differs from lastConsecutive.
        /// </summary>
        private int prevConsecutive = 0;
        #endregion Member Variables

        #region Mono Functions
        /// <summary>
        /// Resets the receive state, shows the touch area, hooks every calendar cell's Receipt
        /// event, sets the fixed texts, then runs a full Refresh with isBuild true so no Changed
        /// animation starts on open.
        /// </summary>
        protected override void OnBuild()
        {
            base.OnRefresh();

            Params p = (Params)paramBuffer;
            isReceive = false;
            touchArea.gameObject.SetActive(true);

            // 선택 불가
            selectedCalendarItem = null;

            // 달력 이벤트 리스터 등록
            for (int i = 0; i < calendarItems.Count; i++)
            {
                calendarItems[i].BindEvent<CalendarItemView.EVENT>(
                    CalendarItemView.EVENT.Receipt, (int evt, object arg) =>
                    {
                        GameObject go = (GameObject)arg;
                        // The cell index comes from the GameObject's name, so each cell object
                        // must be named with its integer index; int.Parse throws otherwise.
                        int index = int.Parse(go.name);
                        DateTime now = p.timeFunc();
                        int thisDay = CalculateThisDay(now, index);

                        if (null != p.onClickedItemHandler)
                        {
                            p.onClickedItemHandler(this, index, thisDay);
                        }
                    });
            }

            // 팝업을 초기화하는 컨텐츠와 상관없는 팝업의 텍스트들.
            bonus.text = p.consecutiveBonusText;
            info.text = p.infoText;

            // 팝업을 최신화하면서 날짜(팝업을 연도, 월이 바뀐 시점)에 따라 변하는 데이터들.
            Refresh(p.monthValue, p.monthText, true);
        }

        /// <summary>
        /// A disabled OK returns false. When focused, a day or month change notice also returns
        /// false, and if the reward has not been received the click is passed to today's cell as if
        /// tapped, again returning false; every other case returns true.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            if (false == BtnOkEnable)
            {
                return false;
            }

            if (this == Focused)
            {
                Params p = (Params)paramBuffer;

                if (true == p.noticeDayChanged(this))
                {
                    return false;
                }

                if (true == p.noticeMonthChanged(this))
                {
                    return false;
                }

                if (false == isReceive)
                {
                    selectedCalendarItem.OnClick(selectedCalendarItem.gameObject);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Back is ignored until OK is enabled and today's reward has been received.
        /// </summary>
        public override void OnBack()
        {
            if (false == BtnOkEnable)
            {
                return;
            }

            if (false == isReceive)
            {
                return;
            }

            base.OnBack();
        }

        /// <summary>
        /// Shows and hides by toggling the culler and the RectTransform helpers rather than calling
        /// SetActive on the GameObject.
        /// </summary>
        public override void Show()
        {
            culler.enabled = true;
            CachedRectTransform.ShowTransform();
        }

        public override void Hide()
        {
            culler.enabled = false;
            CachedRectTransform.HideTransform();
        }

        private void Update()
        {
            // Runs only while fill and target differ. The step only adds, so a target below the
            // current fill is reached in one frame through the clamp below.
            if (gauge.fillAmount != destFillAmount)
            {
                gauge.fillAmount += fillSpeed * Time.unscaledDeltaTime;

                if (gauge.fillAmount >= destFillAmount)
                {
                    gauge.fillAmount = destFillAmount;
                }

                // Maps the fill into the markers' anchored x space as posConsMin plus the filled
                // width; fill 0.5 on an 800-wide gauge gives -434.25 + 400 = -34.25 with the
                // default minimum.
                float fillX = posConsMin + (gauge.fillAmount * gauge.rectTransform.sizeDelta.x);
                fillX = UnityExtension.Floor(fillX, 2);

                for (int i = 0; i < consecutionItems.Count; i++)
                {
                    ConsecutionItemView item = consecutionItems[i];
                    // Each still-unchecked marker at or left of the fill edge plays its check
                    // effect; when that finishes, the markers are redrawn and onAutoReceive is
                    // called.
                    if (null != item && ConsecutionItemView.STATE.Normal == item.State)
                    {
                        if (item.CachedRectTransform.anchoredPosition.x <= fillX)
                        {
                            item.PlayCheckEffect(() =>
                            {
                                RefreshConsecutive();

                                Params p = (Params)paramBuffer;
                                if (null != p.onAutoReceive)
                                {
                                    p.onAutoReceive(this);
                                }
                            });
                        }
                    }
                }
            }
        }
        #endregion Mono Functions

        #region Methods
        /// <summary>
        /// Entry point for a new month or day: sets the month labels, then refreshes the streak
        /// before the calendar, because the calendar masks read lastConsecutive and prevConsecutive
        /// as the streak pass leaves them.
        /// </summary>
        public void Refresh(int monthValue, string monthText, bool isBuild = false)
        {
            this.monthValue.text = monthValue.ToString();
            this.monthText.text = monthText;

            RefreshConsecutive();
            RefreshCalendar(isBuild);
        }

        /// <summary>
        /// With ignoreState true, markers keep their current look, but the streak bookkeeping and
        /// the gauge target are still updated. With smooth true the fill is left where it is, so
        /// Update animates toward the new target.
        /// </summary>
        private void RefreshConsecutive(bool ignoreState = false, bool smooth = false)
        {
            Params p = (Params)paramBuffer;

            // 상황에 따라 연속출석에 변화를 줌.
            for (int i = 0; i < consecutionItems.Count; i++)
            {
                ConsecutionItemView item = consecutionItems[i];
                if (null != item)
                {
                    ConsecutionItemView.Params param = p.consecutiveFunc(item, i);

                    if (false == ignoreState)
                    {
                        param.position = GetConsecutivePosition(i, param.day);
                        param.state = GetConsecutiveState(param.day);
                        item.Refresh(param);
                    }

                    CheckLastConsecutiveDay(param.day);
                }
            }

            FillConsecutiveGauge(smooth);
        }

        /// <summary>
        /// Markers are spaced linearly by day as posConsMin plus (posConsMax - posConsMin) /
        /// lastConsecutive times the day, except the last marker, which is pinned at posConsMax.
        /// With the defaults and lastConsecutive 10, the step is 80.225 and day 4 gives -434.25 +
        /// 320.9 = -113.35.
        /// </summary>
        private float GetConsecutivePosition(int index, short consecutive)
        {
            Params p = (Params)paramBuffer;

            if (index == (consecutionItems.Count - 1))
            {
                return posConsMax;
            }

            // 등차수열의 일반항
            // an = 초항 + 공차 * (n-1);

            float dt = (posConsMax - posConsMin) / p.lastConsecutive();
            return UnityExtension.Floor(posConsMin + dt * consecutive, 2);
        }

        private ConsecutionItemView.STATE GetConsecutiveState(short consecutive)
        {
            Params p = (Params)paramBuffer;

            // 연속 출석을 아이템마다 체크.
            if (consecutive <= p.consecutiveCount())
            {
                return ConsecutionItemView.STATE.Checked;
            }

            return ConsecutionItemView.STATE.Normal;
        }

        /// <summary>
        /// A day below the streak sets both fields to that day, and a day equal to the streak sets
        /// only lastConsecutive. With markers in ascending day order, the two end up different
        /// exactly when the streak lands on a marker's day.
        /// </summary>
        private void CheckLastConsecutiveDay(short consecutive)
        {
            Params p = (Params)paramBuffer;

            short maxConsecutiveDay = p.consecutiveCount();

            if (consecutive < maxConsecutiveDay)
            {
                this.lastConsecutive = consecutive;
                this.prevConsecutive = this.lastConsecutive;
            }
            else if (consecutive == maxConsecutiveDay)
            {
                this.lastConsecutive = consecutive;
            }
        }

        /// <summary>
        /// The target is full when lastConsecutive is at or below the streak. Otherwise it is the
        /// streak's distance on the marker scale divided by the gauge width; with the defaults,
        /// lastConsecutive 10, streak 4 and a gauge width of 802.25, that is 80.225 * 4 / 802.25 =
        /// 0.4.
        /// </summary>
        private void FillConsecutiveGauge(bool smooth = false)
        {
            Params p = (Params)paramBuffer;

            int lastConsecutive = p.lastConsecutive();
            short maxConsecutiveDay = p.consecutiveCount();

            float dt = (posConsMax - posConsMin) / lastConsecutive;
            float cge = gauge.rectTransform.sizeDelta.x;
            this.destFillAmount = (lastConsecutive <= maxConsecutiveDay) ? 1.0f :
                (dt * maxConsecutiveDay) / cge;

            gauge.fillAmount = (smooth == true) ? gauge.fillAmount : this.destFillAmount;
        }

        /// <summary>
        /// Hides the focus and effect containers, shows row lines for the month's week count, and
        /// fills every cell with its day, state and mask. It then puts the focus on today's cell
        /// and resizes the layout for that week count.
        /// </summary>
        private void RefreshCalendar(bool isBuild = false)
        {
            Params p = ((Params)paramBuffer);

            containerFocus.gameObject.SetActive(false);
            containerEffect.gameObject.SetActive(false);

            DateTime now = p.timeFunc();
            int lines = NumberOfWeek(now);

            // 인덱스에 따른 줄 갯수
            for (int i = 0; i < calendarRowLines.Count; i++)
            {
                // i <= lines leaves lines + 1 row images active, for example 6 for a five-week
                // month.
                calendarRowLines[i].gameObject.SetActive(i <= lines);
            }

            // 달력 내용물 갱신
            for (int i = 0; i < calendarItems.Count; i++)
            {
                CalendarItemView item = calendarItems[i];
                if (null != item)
                {
                    // 클릭의 기준이 되는 '오늘'을 인덱스의 첫 번째에 맞춘다.
                    int thisDay = CalculateThisDay(now, i);
                    CalendarItemView.Params param = p.calendarFunc(item, thisDay);

                    // Cells outside the month keep the state calendarFunc returned and are still
                    // refreshed, so they stay visible.
                    bool isValidDay = IsVisibleDay(now, i);

                    if (true == isValidDay)
                    {
                        param.state = CalendarItemView.STATE.Enable;
                        param.mask = GetMaskStateOnCalendar(now, thisDay, param.isReward, isBuild);
                        param.day = thisDay;

                        // 유효한 날중 '오늘'인 날 하나는 컨테이너 포커스의 위치를 맞춰준다.
                        switch (param.mask)
                        {
                            case CalendarItemView.MASK.Today:
                                selectedCalendarItem = item;
                                containerFocus.transform.localPosition = item.transform.localPosition;
                                containerFocus.gameObject.SetActive(true);
                                containerFocus.animation.ForcePlay(true);
                                break;
                        }
                    }

                    // 유효하지 않은 날이든 유효한 날이든 삭제되지 않고 계속 보이게만 할 뿐이다.
                    item.Refresh(param);
                }   
            }

            // 달력의 크기를 조절(달 마다 달력의 줄 수가 다를 수 있음으로).
            InitScaleCalendarLine(lines);
            InitButtonOkPosition(lines);
        }

        /// <summary>
        /// 주(week) = 가로줄(한 줄 =  월 ~ 일)
        /// 이 달의 주 갯수 구하기.
        /// </summary>
        /// <returns></returns>
        private int NumberOfWeek(DateTime now)
        {
            int column = this.calendarArray.column;
            int thisMonth = DaysInMonth(now);

            // 이 달의 첫 날 구하기.
            DayOfWeek firstDayInMonth = FirstDayOfWeek(now);
            int space = firstDayInMonth == DayOfWeek.Sunday ? 1 : 1 + (column - (int)firstDayInMonth);
            int lattePart = (thisMonth - space) / column;

            // 처음이 시작이 일요일 인지 나머지 달들이 일요일이 시작인지에 따라 나머지 부분을 계산한다. 
            int calc = (firstDayInMonth == DayOfWeek.Sunday ? 1 : 2);
            return lattePart + calc;
        }

        /// <summary>
        /// 현재 달의 마지막 날 구하기.
        /// </summary>
        private int DaysInMonth(DateTime now)
        {
            return DateTime.DaysInMonth(now.Year, now.Month);
        }

        /// <summary>
        /// 현재 달의 첫 날 구하기.
        /// </summary>
        private DayOfWeek FirstDayOfWeek(DateTime now)
        {
            // Steps back to day 1 of the month and takes its weekday; DayOfWeek numbers Sunday as
            // 0, so the grid's first column is Sunday.
            return now.AddDays(1 - now.Day).DayOfWeek;
        }

        /// <summary>
        /// 오늘 기준으로 일 주 월 화 수 목 금 토 순으로 인덱스들이 A,B,C,D,E,F,G Type으로 쌓이는 추세에서
        /// 달력의 첫 줄에 찍히는 숫자 구하기.
        /// </summary>
        private int CalculateThisDay(DateTime now, int index)
        {
            int first = (int)FirstDayOfWeek(now);
            return index - first + 1;
        }

        /// <summary>
        /// 달력에 찍는 숫자가 유효한 숫자인지 아닌지 체크. 현재 달의 총 날짜 갯수만 유효한 숫자이다.
        /// </summary>
        private bool IsVisibleDay(DateTime now, int index)
        {
            int thisMonth = DaysInMonth(now);
            int firstDayInIndex = (int)FirstDayOfWeek(now);

            return index >= firstDayInIndex && index - firstDayInIndex < thisMonth;
        }

        /// <summary>
        /// Reward days are Changed when the streak just landed on a marker and this is not the
        /// build pass, otherwise Check. Today without a reward is Today, and all other days are
        /// None. Drawing today as a reward also sets isReceive and hides the touch area.
        /// </summary>
        private CalendarItemView.MASK GetMaskStateOnCalendar(DateTime now, int day, bool isReward, bool isBuild)
        {
            // 보상으로 보이는 날들.
            if (true == isReward)
            {
                // 유효한 날짜이고 이 달의 '오늘' 날짜 라면 획득 가능 한 날짜 + 받았다는 뜻.
                if (day == now.Day)
                {
                    isReceive = true;
                    touchArea.gameObject.SetActive(false);
                }

                // 연속 수가 변했다면, 이벤트 시작!
                if (prevConsecutive != lastConsecutive && false == isBuild)
                {
                    return CalendarItemView.MASK.Changed;
                }

                return CalendarItemView.MASK.Check;
            }
            // 보상은 아니지만 유효한 날짜이고 이 달의 '오늘' 날짜 라면.
            else if (day == now.Day)
            {
                return CalendarItemView.MASK.Today;
            }

            return CalendarItemView.MASK.None;
        }

        private void InitScaleCalendarLine(int week)
        {
            int rows = this.calendarArray.row;
            float dY = (rows - week) * calendarInterval.y;

            // 달력의 높이 조절에 따른 폴리곤 라인(Col) 길이 조절 
            for (int i = 0; i < calendarColLines.Count; i++)
            {
                Image item = calendarColLines[i];
                if (null != item)
                {
                    Vector2 rectSize = item.rectTransform.sizeDelta;
                    rectSize.y = calenderLineHeight + dY;
                    item.rectTransform.sizeDelta = rectSize;
                }
            }
        }

        /// <summary>
        /// The same dY shrinks ContentsHeight, and the background and touch area are sized to that
        /// height less contentsPaddingHeight. The OK button and info text move by -dY, for example
        /// up 97 for one unused row.
        /// </summary>
        private void InitButtonOkPosition(int week)
        {
            int rows = this.calendarArray.row;
            float dY = (rows - week) * calendarInterval.y;

            float calHeigt = defaultContentsHeight + dY;
            ContentsHeight = calHeigt;

            background.rectTransform.SetHeight(calHeigt - contentsPaddingHeight);
            touchArea.rectTransform.SetHeight(calHeigt - contentsPaddingHeight);
            btnOk.transform.SetLocalPositionY(defaultBtnY - dY);
            info.transform.SetLocalPositionY(defaultInfoY - dY);
        }

        /// <summary>
        /// 보상받기를 눌렀을때 이펙트 부분 처리.
        /// </summary>
        public void PlayReceive(int index, bool isValid)
        {
            Show();

            CalendarItemView item = calendarItems[index];
            if (null != item)
            {
                BtnOkEnable = false;

                item.PlayCheckEffect();

                containerEffect.transform.localPosition = item.transform.localPosition;
                containerEffect.gameObject.SetActive(true);
                containerEffect.animation.ForcePlay(true);

                CoroutineTaskManager.AddTask(OnTask(
                    new CancellableSignal(()=>(this == null)), item, isValid));
            }
        }

        /// <summary>
        /// Waits to the end of each frame until both the effect container and the cell animation
        /// stop, and exits early if canceled. With isValid false it marks the reward received and
        /// re-enables OK; with true, OK stays disabled here. It then moves only the gauge target,
        /// for Update to animate, and redraws the calendar outside the build pass so a Changed mask
        /// can appear.
        /// </summary>
        private IEnumerator OnTask(CancellableSignal signal, CalendarItemView item, bool isValid)
        {
            var wfef = new WaitForEndOfFrame();
            do
            {
                yield return wfef;
                if (true == CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }
            } while (containerEffect.animation.isPlaying || item.Anim.Ani.isPlaying);

            if(false == isValid)
            {
                this.isReceive = true;
                BtnOkEnable = true;
            }

            RefreshConsecutive(true, true);
            RefreshCalendar();
        }
        #endregion Methods
    }
}
