namespace com.quaretra.project.client.model.type
{
        /// <summary>
        /// Every member is a const int, so C# copies the value into each assembly that reads it at
        /// compile time; after changing a number, rebuild every assembly that uses it or it keeps
        /// the old value. Most popup ids split into a screen group, a two-digit field and a
        /// three-digit ordinal that starts at 001. The last digit of that field is the element
        /// kind: 1 icon, 2 title, 3 message or text, 4 button. For example,
        /// ACCOUNT_CONFIRM_POP_BTN2 = 20804002 reads as group 208, field 04 (button), ordinal 002.
        /// Nine-digit ids use a four-digit group, so LOGIN_POP_BTN1 = 110104001 reads as 1101, 04,
        /// 001. Several runs below are numbered straight through instead, so take each id from its
        /// own value rather than rebuilding it from this layout.
        /// </summary>
        public static class LocaleCodes
        {
                
                /// <summary>
                /// These two-digit-field-free three-digit codes sit outside the group layout. Any
                /// value under 1000 can't be confused with a popup id, which always has eight or
                /// more digits here.
                /// </summary>
                public const int FIRST_DOWNLOAD_PLEASE_WAIT = 101; // 잠시만 기다려 주세요. (최초 다운로드 중에 사용)
                public const int FIRST_DOWNLOAD_MSG = 102; // 최초 다운로드를 진행하는 중입니다.

                public const int LOADING_MSG = 103; // 로딩 중 
                public const int UPDATING_MSG = 104; // 업데이트 중
                
                /// <summary>
                /// The store codes step by one (201, 202). A third market would take 203 unless
                /// that value is given out elsewhere.
                /// </summary>
                public const int MARKET_URL_APPSTORE = 201; // 앱스토어
                public const int MARKET_URL_GOOGLEPLAY = 202; // 구글플레이
                
                /// <summary>
                /// The three theme ids are consecutive, so theme n equals 10600100 + n. For
                /// example, RAVE 3 is 10600100 + 3 = 10600103.
                /// </summary>
                public const int THEME_RAVE_1 = 10600101; // 테마 ID - RAVE 1
                public const int THEME_RAVE_2 = 10600102; // 테마 ID - RAVE 2
                public const int THEME_RAVE_3 = 10600103; // 테마 ID - RAVE 3
                
                /////////////////// STORE //////////////////////
                public const int STORE_GIFT_RP  = 10700119; // 상점 - 선물 상품 - 번들팩 RP 
                /// <summary>
                /// The gift ids share the 107001xx range but are not contiguous (…119, …125, …134).
                /// Never derive one from another by adding an offset.
                /// </summary>
                public const int STORE_GIFT_HEADPHONE  = 10700125; // 상점 - 선물 상품 - 번들팩 헤드폰 
                public const int PREMIUM_GIFT_CARD_PACK = 10700134; // 상점 - 선물 상품 - 프리미엄 선물 카드팩
                


                ///////////////// 신규회원 팝업(정식회원) ////////////////
                public const int NEW_GAME_WELCOME_POP_ICON = 20101001; // 신규회원 팝업(정식회원) - 아이콘
                /// <summary>
                /// Group 201 uses one id per kind: 20101001 icon, 20102001 title, 20103001 message,
                /// 20104001 button.
                /// </summary>
                public const int NEW_GAME_WELCOME_POP_TITLE = 20102001; // 신규회원 팝업(정식회원) - 타이틀
                public const int NEW_GAME_WELCOME_POP_MSG = 20103001; // 신규회원 팝업(정식회원) - 내용 
                public const int NEW_GAME_WELCOME_POP_BTN1 = 20104001; // 신규회원 팝업(정식회원) - 버튼1 
                
                ///////////////// 계정 확인 팝업 ////////////////
                
                public const int ACCOUNT_CONFIRM_POP_ICON = 20801001; // 계정 확인 팝업 - 아이콘
                /// <summary>
                /// Both buttons of group 208 sit under kind 04 and differ only in the ordinal, 001
                /// and 002.
                /// </summary>
                public const int ACCOUNT_CONFIRM_POP_TITLE = 20802001; // 계정 확인 팝업 - 타이틀
                public const int ACCOUNT_CONFIRM_POP_MSG = 20803001; // 계정 확인 팝업 - 내용 
                public const int ACCOUNT_CONFIRM_POP_BTN1 = 20804001; // 계정 확인 팝업 - 버튼1 
                public const int ACCOUNT_CONFIRM_POP_BTN2 = 20804002; // 계정 확인 팝업 - 버튼2
                /// <summary>
                /// Group 209 also holds the help-menu ids 20905001–20905005 further down. A new 209
                /// id must not reuse the 05 field.
                /// </summary>
                public const int NEW_GAME_NICKNAME_CONFIRM_POP_ICON = 20901001; // 신규회원 닉네임 팝업 - 아이콘
                public const int NEW_GAME_NICKNAME_CONFIRM_POP_TITLE = 20902001; // 신규회원 닉네임 팝업 - 타이틀
                public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG1 = 20903001; // 신규회원 닉네임 팝업 - 내용
                /// <summary>
                /// A second message keeps kind 03 and takes ordinal 002, giving 20903002.
                /// </summary>
                public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG2 = 20903002; // 신규회원 닉네임 팝업 - 내용2
                public const int NEW_GAME_NICKNAME_CONFIRM_POP_BTN1 = 20904001; // 신규회원 닉네임 팝업 - 버튼1
                public const int NEW_GAME_NICKNAME_CONFIRM_POP_BTN2 = 20904002; // 신규회원 닉네임 팝업 - 버튼2
                
                ///////////////// 계정 닉네임 팝업 ////////////////
                public const int NEW_GAME_NICKNAME_POP_ICON = 21001001; // 계정 닉네임 팝업 - 아이콘
                /// <summary>
                /// Group 210 uses the same four-kind layout as group 201 above.
                /// </summary>
                public const int NEW_GAME_NICKNAME_POP_TITLE = 21002001; // 계정 닉네임 팝업 - 타이틀
                public const int NEW_GAME_NICKNAME_POP_MSG = 21003001; // 계정 닉네임 팝업 - 내용 
                public const int NEW_GAME_NICKNAME_POP_BTN1 = 21004001; // 계정 닉네임 팝업 - 버튼1 
                
                ///////////////// 계정 도움말 팝업 (들국어 번역 추가 전 넘버링 1단위로 밀림) ////////////////
                public const int HELP_MENU_0 = 20905001; // 도움말 팝업 - 도움말 string index 0
                /// <summary>
                /// HELP_MENU_n equals 20905001 + n, so index 0 maps to ordinal 001, not 000. For
                /// example, HELP_MENU_1 = 20905001 + 1 = 20905002.
                /// </summary>
                public const int HELP_MENU_1 = 20905002; // 도움말 팝업 - 도움말 string index 1
                public const int HELP_MENU_2 = 20905003; // 도움말 팝업 - 도움말 string index 2
                public const int HELP_MENU_3 = 20905004; // 도움말 팝업 - 도움말 string index 3
                /// <summary>
                /// Index 4 is the last one here (20905005). A sixth entry would be 20905006 under
                /// the same rule.
                /// </summary>
                public const int HELP_MENU_4 = 20905005; // 도움말 팝업 - 도움말 string index 4

                ////////////////  데이터 삭제  ///////////////////////////////
                
                public const int CLEARDATA_ICON = 21700024;                                         // 데이터 삭제 팝업 아이콘
                public const int CLEARDATA_TITLE = 21700025;                                        // 데이터 삭제 팝업 타이틀
                public const int CLEARDATA_MSG = 21700026;                                          // 데이터 삭제 팝업 메시지
                public const int CLEARDATA_OK = 21700027;                                           // 데이터 삭제 팝업 버튼 텍스트 1
                public const int CLEARDATA_COMPLETE_MSG = 21700028;                                 // 데이터 삭제 완료 팝업 메시지
                public const int CLEARDATA_COMPLETE_OK = 21700029;                                  // 데이터 삭제 완료 팝업 버튼 텍스트 1
                /// <summary>
                /// This clear text uses the separate 216 run, not the 217 run around it.
                /// </summary>
                public const int CLEARDATA_CLEAR_TEXT = 21600004;                                   // 클리어 시 텍스트
                
                ////////////////  스타리그 보상  ///////////////////////////////                
                
                public const int STARLEAGUE_REWARD_ICON                                   = 21700030; // 스타리그 보상 팝업 아이콘
                /// <summary>
                /// Reward-popup values 21700030–21700033 follow directly after the data-clear run.
                /// </summary>
                public const int STARLEAGUE_REWARD_TITLE                                  = 21700031; // 스타리그 보상 팝업 제목
                public const int STARLEAGUE_REWARD_MSG                                    = 21700032; // 스타리그 보상 팝업 메시지
                public const int STARLEAGUE_REWARD_OK                                     = 21700033; // 스타리그 보상 팝업 버튼 텍스트 1                
                

                ////////////////  스타리그 팝업  ///////////////////////////////                

                public const int STARLEAGUE_ICON                                            = 21700034; // 팝업 항상삭제 체크박스 아이콘
                public const int STARLEAGUE_CHANGE_MUSIC_TITLE                              = 21700035; // 곡 바꾸기 팝업 제목
                public const int STARLEAGUE_PLAY_FEE_MSG                                    = 21700036; // 참가비 팝업 메시지
                public const int STARLEAGUE_PLAY_FEE_OK                                     = 21700037; // 참가비 팝업 버튼 텍스트 1
                public const int STARLEAGUE_CHANGE_MUSIC_MSG                                = 21700038; // 곡 바꾸기 팝업 메시지       
                public const int STARLEAGUE_TITLE                                           = 21700040; // 스타리그 팝업 제목
                public const int STARLEAGUE_INFO_MSG                                        = 21700041; // 스타리그 팝업 메시지
                public const int STARLEAGUE_INFO_OK                                         = 21700042; // 스타리그 팝업 버튼 텍스트 1
                public const int STARLEAGUE_OVER_DAY_MSG                                    = 21700043; // 일간리그 팝업 메시지
                public const int STARLEAGUE_OVER_DAY_OK                                     = 21700044; // 일간리그 팝업 버튼 텍스트 1
                public const int STARLEAGUE_CANNOT_CHANGE_MSG                               = 21700045; // 곡 바꾸기 불가 팝업 메시지
                public const int STARLEAGUE_CANNOT_CHANGE_OK                                = 21700046; // 곡 바꾸기 불가 팝업 버튼 텍스트 1
                public const int STARLEAGUE_WEEK_REWARD_ICON                                = 21700047; // 스타리그 주간 보상 팝업 아이콘
                public const int STARLEAGUE_WEEK_REWARD_TITLE                               = 21700048; // 스타리그 주간 보상 팝업 제목
                public const int STARLEAGUE_WEEK_REWARD_OK                                  = 21700049; // 스타리그 주간 보상 팝업 버튼 텍스트 1
                public const int STARLEAGUE_WEEK_RANKING_TITLE                              = 21700051; // 스타리그 주간 랭킹 제목 
                public const int STARLEAGUE_WEEK_RANKING_OK                                 = 21700052; // 스타리그 주간 랭킹 버튼 텍스트 1
                /// <summary>
                /// This is the highest 21700xxx value in the file (21700053), even though it is
                /// listed last in the popup set.
                /// </summary>
                public const int STARLEAGUE_CHANGE_MUSIC_OK                                 = 21700053; // 곡 바꾸기 팝업 버튼 텍스트 1


                ///////////////// 도움말 ////////////////
                
                public const int HELP_IMAGE_LEAGUE = 25106001; // 도움말 내용 - 스타리그
                /// <summary>
                /// Each help topic raises the group by one, a step of 100000 in the id: 25106001,
                /// 25206001, 25306001, 25406001.
                /// </summary>
                public const int HELP_IMAGE_MUSIC = 25206001; // 도움말 내용 - (1단위 밀림)
                public const int HELP_IMAGE_CARD = 25306001; // 도움말 내용 - (1단위 밀림)
                public const int HELP_IMAGE_ETC = 25406001; // 도움말 내용 - (1단위 밀림)
                
                /// <summary>
                /// The card-book help content takes group 265 in the 26x range, beside the
                /// full-image ids, not in the 25x range of the other content ids.
                /// </summary>
                public const int HELP_IMAGE_CARD_BOOK = 26506001; // 카드북 도움말 내용
                
                /// <summary>
                /// For league, music and card, each full-image id is its content id plus 1000000.
                /// For example, 25106001 + 1000000 = 26106001.
                /// </summary>
                public const int HELP_FULL_IMAGE_LEAGUE = 26106001; // 도움말 풀이미지 - 스타리그
                public const int HELP_FULL_IMAGE_MUSIC = 26206001; // 도움말 풀이미지 - 곡선택
                public const int HELP_FULL_IMAGE_CARD = 26306001; // 도움말 풀이미지 - 인벤토리
                /// <summary>
                /// Group 264 continues the full-image run and is the content ETC id 25406001 plus
                /// 1000000.
                /// </summary>
                public const int HELP_FULL_IMAGE_MESSAGE = 26406001; // 도움말 풀이미지 - 인벤토리

                /// <summary>
                /// The ids from here on don't follow the 26x06001 pattern (181401001, 25526003,
                /// 25600001, 25700001). Use each value as written.
                /// </summary>
                public const int HELP_FULL_IMAGE_CARD_BOOK = 181401001; // 도움말 풀이미지 - 카드북 - 왼쪽
                public const int HELP_FULL_IMAGE_STORE = 25526003; // 도움말 풀이미지 - 상점
                public const int HELP_FULL_IMAGE_STAR_LEAGUE = 25600001; // 도움말 풀이미지 - 스타리그
                public const int HELP_FULL_IMAGE_STAR_MUSIC = 25700001; // 도움말 풀이미지 - 스타뮤직
                
                
                ///////////////// 로비 ////////////////
                
                public const int LOBBY_BTN_READY = 30103001; // 로비 - 준비 (사용할지 미정)
                
                ///////////////// 리워드 보상 ////////////////
                
                public const int REWARD_POP_ICON = 30121001; // 리워드 팝업 - 아이콘
                /// <summary>
                /// The reward popup uses sub-digit 2 in group 301 (30121001, 30122001, 30124001)
                /// and defines no kind-03 id.
                /// </summary>
                public const int REWARD_POP_TITLE = 30122001; // 리워드 팝업 - 타이틀
                public const int REWARD_POP_BTN1 = 30124001; // 리워드 팝업 - 버튼1

                ///////////////// 출석 이벤트 팝업 ////////////////
                
                public const int ATTENDANCE_POP_ICON = 31011001; // 출석이벤트 팝업 - 아이콘
                /// <summary>
                /// Group 310 uses the first digit of the two-digit field to separate popups and the
                /// second digit for the kind. For example, ATTENDANCE_NOTICE_ERROR_BTN_RESTART =
                /// 31054001 reads as group 310, popup 5, kind 4 (button), ordinal 001.
                /// </summary>
                public const int ATTENDANCE_POP_TITLE = 31012001; // 출석이벤트 팝업 - 타이틀
                public const int ATTENDANCE_POP_BTN_OK = 31014001; // 출석이벤트 팝업 - 버튼1
                
                /// <summary>
                /// The consecutive-attendance title shares popup 1 with the plain title and differs
                /// only in the ordinal: 31012001 against 31012002.
                /// </summary>
                public const int ATTENDANCE_POP_CONS_TITLE = 31012002; // 연속출석이벤트 팝업 - 타이틀
                public const int ATTENDANCE_POP_RECEIPT_MSG = 31013002; // 연속출석이벤트 팝업 - 받은 상품 내용
                
                /// <summary>
                /// Popup 2 of group 310 has messages with ordinals 001 and 003 only. A new message
                /// there must avoid both.
                /// </summary>
                public const int ATTENDANCE_ADDON_POP_COMPLETE = 31023001; // 출석 이벤트 추가 팝업 - 출석 이벤트 복구 완료 내용
                public const int ATTENDANCE_ADDON_POP_REPLENISH_NOITEM = 31023003; // 출석 이벤트 추가 팝업 - 출석 이벤트 복구 아이템 없음에 내용

                /// <summary>
                /// Popup 3 holds buttons 31034001–31034002 and messages 001, 002 and 012, so the
                /// ordinals are not dense.
                /// </summary>
                public const int ATTENDANCE_POP_MSG_BTN_OK = 31034001; // 출석 이벤트 팝업 메시지 - 확인 버튼
                public const int ATTENDANCE_POP_MSG_BTN_CLOSE = 31034002; // 출석 이벤트 팝업 메시지 - 닫기 버튼
                public const int ATTENDANCE_POP_MSG_END_EVENT = 31033001; // 출석 이벤트 팝업 메시지 - 이벤트 종료 메시지
                public const int ATTENDANCE_POP_MSG_END_TODAY = 31033002; // 출석 이벤트 팝업 메시지 - 이벤트 마지막 날 메시지
                public const int ATTENDANCE_POP_MSG_ALREADY_TAKEN = 31033012; // 출석 이벤트 팝업 메시지(출석 보상을 이미 획득) - 메시지

                /// <summary>
                /// Popup 5 is the only set in group 310 with all four kinds.
                /// </summary>
                public const int ATTENDANCE_NOTICE_ERROR_ICON = 31051001; // 출석 이벤트 오류 팝업 - 아이콘
                public const int ATTENDANCE_NOTICE_ERROR_TITLE = 31052001; // 출석 이벤트 오류 팝업 - 타이틀
                public const int ATTENDANCE_NOTICE_ERROR_MSG = 31053001; // 출석 이벤트 오류 팝업 - 메시지
                public const int ATTENDANCE_NOTICE_ERROR_BTN_RESTART = 31054001; // 출석 이벤트 오류 팝업 - 재시작 버튼

                ///////////////// 컴백 이벤트 팝업 ////////////////
                
                public const int COMEBACK_ATTENDANCE_POP_ICON = 36011001; // 출석이벤트 팝업 - 아이콘
                /// <summary>
                /// The comeback set uses popup 1 of group 360 for icon, title and message, and
                /// popup 2 for its button (36024001).
                /// </summary>
                public const int COMEBACK_ATTENDANCE_POP_TITLE = 36012001; // 출석이벤트 팝업 - 타이틀
                public const int COMEBACK_ATTEDANCE_POP_MSG = 36013001; // 출석이벤트 팝업 - 메시지
                public const int COMEBACK_ATTENDANCE_POP_BTN1 = 36024001; // 출석이벤트 팝업 - 버튼1
                
                /// <summary>
                /// Ordinal 101 under kind 3 keeps item text apart from the popup message 36013001
                /// in the same group.
                /// </summary>
                public const int COMEBACK_ATTENDANCE_ITME_USER_DAY = 36013101; // 출석이벤트 아이템 - 정식회원일째
                
                ///////////////// 정보 팝업 ////////////////
                
                public const int INFO_POP_ICON = 40101001; // 정보 팝업 - 아이콘
                /// <summary>
                /// The two titles share kind 02 and are told apart by ordinal, 001 for self and 002
                /// for another user.
                /// </summary>
                public const int INFO_POP_TITLE_MY = 40102001; // 정보 팝업 - 타이틀 - 내정보
                public const int INFO_POP_TITLE_USER = 40102002; // 정보 팝업 - 타이틀 - 유저정보
                public const int INFO_POP_TEXT_LEADER_HEADER = 40103001; // 정보 팝업 - 리더카드 헤더
                public const int INFO_POP_TEXT_EMBLEM_HEADER = 40103002; // 정보 팝업 - 엠블럼 헤더

                /// <summary>
                /// These card-book ids use group 1811 with nine digits. 181101001 is also defined
                /// in this file, so the next free value in that group is 181101005.
                /// </summary>
                public const int INFO_POP_TEXT_CARD_BOOK_HEADER = 181101002;                        // 정보 팝업 - 카드북 헤더
                public const int INFO_POP_BTN_CARD_BOOK = 181101003;                                // 정보 팝업 - 카드북 버튼
                public const int INFO_POP_TEXT_GROUP_EMPTY = 181101004;                             // 정보 팝업 - 그룹이 없습니다 텍스트
                
                /// <summary>
                /// Kind-03 ordinals in group 401 present in this file are 001–008, 011–016, 026 and
                /// 028. A new text id must avoid each of them.
                /// </summary>
                public const int INFO_POP_TEXT_WEEKLY_TOP_HEADER = 40103003; // 정보 팝업 - 위클리 1위 보상 헤더

                public const int INFO_POP_TEXT_TOTAL_SCORE_HEADER = 40103004; // 정보 팝업 - 통산 TOP 점수 헤더

                public const int INFO_POP_TEXT_BGM_SYNC_HEADER = 40103005; // 정보 팝업 - BGM 싱크 조절 헤더
                public const int INFO_POP_TEXT_BGM_SYNC1 = 40103006; // 정보 팝업 - BGM 싱크 조절 - 싱크 빠름
                public const int INFO_POP_TEXT_BGM_SYNC2 = 40103007; // 정보 팝업 - BGM 싱크 조절 - 싱크 느림

                public const int INFO_POP_TEXT_TOUCH_SYNC_HEADER = 40103008; // 정보 팝업 - 터치블럭 싱크 조정 헤더

                public const int INFO_POP_TEXT_GUEST_HEADER1 = 40103011; // 정보 팝업 - GUEST 아이디
                public const int INFO_POP_TEXT_GUEST_HEADER2 = 40103012; // 정보 팝업 - GUEST 아이디 헤더

                public const int INFO_POP_TEXT_LOGIN_HEADER = 40103013; // 정보 팝업 - 로그인 헤더

                public const int INFO_POP_TEXT_QUALITY_HEADER = 40103014;                               // 정보 팝업 - 화질 헤더
                public const int INFO_POP_TEXT_QUALITY_HIGHQ = 40103015;                                // 정보 팝업 - 화질 - 고품질
                public const int INFO_POP_TEXT_QUALITY_LOWQ = 40103016;                                 // 정보 팝업 - 화질 - 고속

                public const int INFO_POP_TEXT_NO_RECORD = 40103026; // 정보 팝업 - 아직 스타리그 기록 없음
                
                public const int INFO_POP_TEXT_LANGUAGE_HEADER = 40103028; // 정보 팝업 - 언어 선택
                
                /// <summary>
                /// These sound-option ids take kind-04 ordinals 014–017 even though they are header
                /// and toggle text. Kind-04 ordinals in use in group 401 are 001–007 and 013–017.
                /// </summary>
                public const int INFO_POP_TEXT_BGM_HEADER = 40104014;                               // 정보 팝업 - 배경음 헤더
                public const int INFO_POP_TEXT_SOUND_EFFECT_HEADER = 40104015;                      // 정보 팝업 - 효과음 헤더
                public const int INFO_POP_TEXT_SOUND_OPTION_ON = 40104016;                          // 정보 팝업 - 배경음 및 효과음 켜기
                public const int INFO_POP_TEXT_SOUND_OPTION_OFF = 40104017;                         // 정보 팝업 - 배경음 및 효과음 끄기

                /// <summary>
                /// Button ordinals in group 401 are listed out of value order. Check all kind-04
                /// lines before adding one.
                /// </summary>
                public const int INFO_POP_BTN_SUPPORT = 40104001; // 정보 팝업 - 고객센터(지원)

                public const int INFO_POP_BTN_LOGIN = 40104002; // 정보 팝업 - 일반회원 - 로그인(기등록)
                public const int INFO_POP_BTN_SIGN_UP = 40104003; // 정보 팝업 - 비회원 - 회원가입
                public const int INFO_POP_BTN_CHANGE_EMAIL = 40104004; // 정보 팝업 - 일반회원 - 이메일 변경
                public const int INFO_POP_BTN_CHANGE_PASSWORD = 40104005; // 정보 팝업 - 일반회원 - 비밀번호 변경
                public const int INFO_POP_BTN_ANOTHER_LOGIN = 40104006; // 정보 팝업 - 일반회원 - 다른 계정으로 로그인
                public const int INFO_POP_BTN_TOUCH_SYNC = 40104007; // 정보 팝업 - 터치블럭 싱크 버튼
                public const int INFO_POP_BTN_LANGUAGE = 40104013; // 정보 팝업 - 언어 선택

                ///////////////// 계정 닉네임 수정 팝업 ////////////////
                public const int EDIT_INFO_POP_ICON = 40201001; // 정보 팝업(대표 캐릭터 및 엠블럼 설정 가능) - 아이콘
                /// <summary>
                /// Group 402 has two buttons under kind 04, ordinals 001 and 002.
                /// </summary>
                public const int EDIT_INFO_POP_TITLE = 40202001; // 정보 팝업(대표 캐릭터 및 엠블럼 설정 가능) - 타이틀
                public const int EDIT_INFO_POP_MSG = 40203001; // 정보 팝업(대표 캐릭터 및 엠블럼 설정 가능) - 내용
                public const int EDIT_INFO_POP_BTN_NICKNAME = 40204001; // 정보 팝업(대표 캐릭터 및 엠블럼 설정 가능) - 닉네임변경 버튼
                public const int EDIT_INFO_POP_BTN_PROFILE = 40204002; // 정보 팝업(대표 캐릭터 및 엠블럼 설정 가능) - 배경 설정 버튼
                
                //ProfileSetting ////////////////
                public const int SELECT_PROFILE_POP_ICON = 40501001; //  프로필 팝업 아이콘
                /// <summary>
                /// Group 405 has no kind-02 id. Its title and both result messages continue the
                /// kind-04 ordinals 004–006.
                /// </summary>
                public const int SELECT_PROFILE_POP_MSG = 40503001; //  프로필 팝업 메시지
                public const int SELECT_PROFILE_POP_BTN1 = 40504001; //  프로필 팝업 버튼 텍스트1
                public const int SELECT_PROFILE_POP_BTN2 = 40504002; //  프로필 팝업 버튼 텍스트2
                public const int SELECT_PROFILE_POP_EQUIP = 40504003; //  프로필 팝업
                public const int SELECT_PROFILE_POP_TITLE = 40504004; // 프로필 제목
                public const int SELECT_PROFILE_SUCCESS_POP_MSG = 40504005; // 프로필 변경 완료 팝업 메시지 내용
                public const int SELECT_PROFILE_FAILED_POP_MSG = 40504006; // 프로필 변경 실패 팝업 메시지 내용

                ///////////////// 언어 선택 팝업 ////////////////
                public const int LANGUAGE_POP_ICON = 40801001; // 언어 선택 팝업 - 아이콘
                /// <summary>
                /// Group 408 has one id per kind.
                /// </summary>
                public const int LANGUAGE_POP_TITLE = 40802001; // 언어 선택 팝업 - 타이틀
                public const int LANGUAGE_POP_MSG = 40803001; // 언어 선택 팝업 - 확인
                public const int LANGUAGE_POP_BTN1 = 40804001; // 언어 선택 팝업 - 버튼1

                ///////////////// 닉네임 수정 팝업 ////////////////
                public const int EDIT_NICKNAME_POP_ICON = 41201001; // 닉네임 수정 팝업 - 아이콘
                /// <summary>
                /// Group 412 has three buttons, ordinals 001–003 under kind 04.
                /// </summary>
                public const int EDIT_NICKNAME_POP_TITLE = 41202001; // 닉네임 수정 팝업 - 타이틀
                public const int EDIT_NICKNAME_POP_MSG = 41203001; // 닉네임 수정 팝업 - 내용
                public const int EDIT_NICKNAME_POP_BTN1 = 41204001; // 닉네임 수정 팝업 - 버튼1
                public const int EDIT_NICKNAME_POP_BTN2 = 41204002; // 닉네임 수정 팝업 - 버튼2
                public const int EDIT_NICKNAME_POP_BTN_BUY = 41204003; // 닉네임 수정 팝업 - 버튼3
                
                public const int EDIT_NICKNAME_POP_CONFIRM_ICON = 41301001; // 닉네임 수정 확인 팝업 - 아이콘
                /// <summary>
                /// Each id in group 413 is its group-412 counterpart plus 100000. For example,
                /// 41204003 + 100000 = 41304003.
                /// </summary>
                public const int EDIT_NICKNAME_POP_CONFIRM_TITLE = 41302001; // 닉네임 수정 확인 팝업 - 타이틀
                public const int EDIT_NICKNAME_POP_CONFIRM_MSG1 = 41303001; // 닉네임 수정 확인 팝업 - 내용
                public const int EDIT_NICKNAME_POP_CONFIRM_MSG2 = 41303002; // 닉네임 수정 확인 팝업 - 내용2
                public const int EDIT_NICKNAME_POP_CONFIRM_BTN1 = 41304001; // 닉네임 수정 확인 팝업 - 버튼1
                public const int EDIT_NICKNAME_POP_CONFIRM_BTN2 = 41304002; // 닉네임 수정 확인 팝업 - 버튼2
                public const int EDIT_NICKNAME_POP_CONFIRM_BTN_BUY = 41304003; // 닉네임 수정 확인 팝업 - 버튼3
                
                ///////////////// 인벤토리 ////////////////
                
                public const int INVENTORY_BTN_SHOP = 50104001; // 인벤토리 - 샵이동 버튼
                
                /// <summary>
                /// The two slot counters use group 508 and differ in the field, 01 and 02, not in
                /// the ordinal.
                /// </summary>
                public const int INVENTORY_TEXT_CARD_COUNT = 50801001; // 인벤토리 - 상단 (보유 카드 슬롯)      
                public const int INVENTORY_TEXT_GROUP_COUNT = 50802001; // 인벤토리 - 상단 (보유 그룹 슬롯)
                
                public const int INVENTORY_TEXT_GRADE_EMPTY = 50103001; // 인벤토리 - 등급 = 엠블럼
                /// <summary>
                /// Each header is its empty-state text plus one: 50103001 and 50103002, then
                /// 50103003 and 50103004.
                /// </summary>
                public const int INVENTORY_TEXT_GRADE_HEADER = 50103002;
                
                public const int INVENTORY_TEXT_THEME_EMPTY = 50103003; // 인벤토리 - 그룹 슬롯 없을 시
                public const int INVENTORY_TEXT_THEME_HEADER = 50103004;
                
                /// <summary>
                /// The first four sort labels run 50203001–50203004. The material label uses the
                /// 217 run instead.
                /// </summary>
                public const int INVENTORY_SORT_TEXT_SWITCH = 50203001; // 인벤토리 - 정렬 버튼 - 정렬
                public const int INVENTORY_SORT_TEXT_NEWSET = 50203002; // 인벤토리 - 정렬 버튼 - 최신세트
                public const int INVENTORY_SORT_TEXT_HIGH_GRADE = 50203003; // 인벤토리 - 정렬 버튼 - 높은등급
                public const int INVENTORY_SORT_TEXT_LOW_GRADE = 50203004; // 인벤토리 - 정렬 버튼 - 낮은등급
                public const int INVENTORY_SORT_TEXT_MATERIAL = 21700009; // 인벤토리 - 정렬 버튼 - 강화재료

                public const int INVENTORY_INFO_TEXT_THEME_HEADER = 50303001; // 인벤토리 - 정보 - 등급 / 그룹 - 헤더 텍스트
                public const int INVENTORY_INFO_TEXT_THEME_EMPTY = 50303002; // 인벤토리 - 정보 - 그룹없음
                /// <summary>
                /// Kind-03 ordinals in group 503 present here are 001, 002 and 004.
                /// </summary>
                public const int INVENTORY_INFO_TEXT_SELECTED_CARD_NONE = 50303004;//인벤토리 - 정보 - 선택된 카드 없을때 텍스트

                public const int INVENTORY_INFO_BTN_EQUIP = 50304001; // 인벤토리 - 정보 - 장착하기 버튼
                public const int INVENTORY_INFO_BTN_CANCEL = 50304002;// 인벤토리 - 정보 - 장착취소 버튼

                public const int INVENTORY_MAIN_TEXT_BIRTHDAY = 50403001; // 인벤토리 - 메인 - 생일 텍스트
                public const int INVENTORY_MAIN_TEXT_DEBUT = 50403002;  // 인벤토리 - 메인 - 데뷔일 텍스트
                public const int INVENTORY_MAIN_TEXT_DEBUT_ALBUM = 50403003;  // 인벤토리 - 메인 - 데뷔일 - 앨범 발매일 텍스트
                /// <summary>
                /// All profile-popup parts, including icon, title and button, take kind-03 ordinals
                /// 010–016 in group 504 and not separate kind fields.
                /// </summary>
                public const int INVENTORY_MAIN_INFO_POP_ICON = 50403010; // 연예인 프로필 아이콘 (타이틀 없음)
                public const int INVENTORY_MAIN_INFO_POP_TITLE = 50403011; // 연예인 프로필 팝업 제목(Profile)
                public const int INVENTORY_MAIN_INFO_POP_BTN1 = 50403012; // 연예인 프로필 버튼 텍스트(확인)
                public const int INVENTORY_MAIN_INFO_POP_ARTIST = 50403013; // 연예인 프로필 팝업 아티스트
                public const int INVENTORY_MAIN_INFO_POP_BIRTHDAY = 50403014; // 연예인 프로필 팝업 생일
                public const int INVENTORY_MAIN_INFO_POP_DEBUT = 50403015; // 연예인 프로필 팝업 데뷔
                public const int INVENTORY_MAIN_INFO_POP_ALBUM = 50403016; // 연예인 프로필 팝업 앨범발매일

                public const int INVENTORY_MAIN_BTN_EQUIP = 50404001; // 인벤토리 - 메인 - 하단 버튼 - 장착
                public const int INVENTORY_MAIN_BTN_UNEQUIP = 50404002; // 인벤토리 - 메인 - 하단 버튼 - 장착 해제
                public const int INVENTORY_MAIN_BTN_POWERUP = 50404003; // 인벤토리 - 메인 - 하단 버튼 - 파워업
                public const int INVENTORY_MAIN_BTN_UPGRADE = 50404004; // 인벤토리 - 메인 - 하단 버튼 - 업그레이드
                public const int INVENTORY_MAIN_BTN_RATINGUP = 50404005; // 인벤토리 - 메인 - 하단 버튼 - 등급업
                public const int INVENTORY_MAIN_BTN_MAX_LEVEL = 50404006; // 인벤토리 - 메인 - 하단 버튼 - 레벨5(MAX)
                /// <summary>
                /// This slot-excess popup continues the kind-04 ordinals of group 504 (007–010)
                /// rather than using its own group.
                /// </summary>
                public const int EQUIP_SLOT_EXCESS_POP_ICON = 50404007; // 인벤토리 - 메인 - 하단 버튼 - 장착팝업 아이콘
                public const int EQUIP_SLOT_EXCESS_POP_TITLE = 50404008; // 인벤토리 - 메인 - 하단 버튼 - 장착팝업 타이틀
                public const int EQUIP_SLOT_EXCESS_POP_MSG = 50404009; // 인벤토리 - 메인 - 하단 버튼 - 장착팝업 내용
                public const int EQUIP_SLOT_EXCESS_POP_BTN1 = 50404010; // 인벤토리 - 메인 - 하단 버튼 - 장착팝업 내용
                
                /// <summary>
                /// These two button labels come from the 217 run, not from group 504.
                /// </summary>
                public const int INVENTORY_MAIN_BTN_EXCHANGE = 21700004; // 인벤토리 - 메인 - 하단 버튼 - 교환 텍스트
                public const int INVENTORY_MAIN_BTN_INFO = 21700007; // 버튼 - 정보 팝업 보러가기 

                ///////////// 강화 재료 /////////////

                public const int INVENTORY_MATERIAL_TEXT_HEADER = 50503001; // 강화재료 - 강화상점 헤더
                /// <summary>
                /// The four probability texts use kind-03 ordinals 002–005 right after the header
                /// at 001.
                /// </summary>
                public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_POWERUP = 50503002; // 강화재료 - [파워업] 확률 텍스트
                public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE = 50503003; // 강화재료 - [업그레이드] 확률 텍스트
                public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_RATINGUP = 50503004; // 강화재료 - [등급업] 확률 텍스트
                public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE_PERFECT = 50503005; // 강화재료 - [업그레이드] 드림 카드팩 퍼펙트 텍스트
                
                public const int INVENTORY_MATERIAL_BTN_RECOMMEND = 50504001; // 강화재료 - 추천 룰 아이템 여부 텍스트
                public const int INVENTORY_MATERIAL_BTN_TRY = 50504002; // 강화재료 - 시도하기 버튼
                public const int INVENTORY_MATERIAL_BTN_RATINGUP = 50504003; // 강화재료 - 등급업 시도하기 버튼
                
                ///////////// 카드 판매 /////////////
                
                public const int CARD_SELL_POP_ICON = 50601001; // 카드 판매 - 아이콘 불필요
                /// <summary>
                /// Group 506 has one id each for icon, title and message, and two buttons.
                /// </summary>
                public const int CARD_SELL_POP_TITLE = 50602001; // 카드 판매 - 타이틀
                public const int CARD_SELL_POP_MSG = 50603001; // 카드 판매 - 메세지
                public const int CARD_SELL_POP_BTN1 = 50604001; // 카드 판매 - 버튼1
                public const int CARD_SELL_POP_BTN2 = 50604002; // 카드 판매 - 버튼2
                
                ///////////////// 인벤토리 - 상단 뽑기 확률 ////////////////
                
                public const int GOTCHA_PERCENT_TEXT_1 = 50703001; // 뽑기확률 슬라이더 텍스트1
                /// <summary>
                /// Slider text n equals 50703000 + n. For example, text 3 = 50703003.
                /// </summary>
                public const int GOTCHA_PERCENT_TEXT_2 = 50703002; // 뽑기확률 슬라이더 텍스트2
                public const int GOTCHA_PERCENT_TEXT_3 = 50703003; // 뽑기확률 슬라이더 텍스트3
                public const int GOTCHA_PERCENT_TEXT_4 = 50703004; // 뽑기확률 슬라이더 텍스트4
                ///////////////// 인벤토리 - 합계 ////////////////
                public const int INVENTORY_SUMMARY_VOCAL = 51003001; // 합계 - 보컬
                /// <summary>
                /// The three sums use consecutive kind-03 ordinals 001–003 in group 510.
                /// </summary>
                public const int INVENTORY_SUMMARY_DANCE = 51003002; // 합계 - 댄스
                public const int INVENTORY_SUMMARY_RHYTHM = 51003003; // 합계 - 리듬

                ///////////////// 강화 ////////////////
                
                public const int INTENSIFY_MISS_MATCH_PRICE_POP_ICON = 52011001; // 가격이 맞지 않음 - 아이콘
                /// <summary>
                /// Group 520 uses sub-digit 1 with one id per kind, like group 310.
                /// </summary>
                public const int INTENSIFY_MISS_MATCH_PRICE_POP_TITLE = 52012001; // 가격이 맞지 않음 - 타이틀
                public const int INTENSIFY_MISS_MATCH_PRICE_POP_MSG = 52013001; // 가격이 맞지 않음 - 메시지
                public const int INTENSIFY_MISS_MATCH_PRICE_POP_BTN1 = 52014001; // 가격이 맞지 않음 - 버튼1

                ///////////////// 상점 ////////////////
                
                public const int STORE_POP_ICON = 60101001; // 상점 팝업(보유 금액 변경 가능) - 아이콘
                /// <summary>
                /// The recommend counter 60403007 sits in group 604, which holds messages
                /// 60403001–60403006 further down. The next free kind-03 ordinal there is 008.
                /// </summary>
                public const int STORE_POP_TITLE = 60102001; // 상점 팝업(보유 금액 변경 가능) - 아이콘
                public const int STORE_POP_TEXT_CARD_EXPAND_MAX = 60103001; // 상점 팝업(보유 금액 변경 가능) - 버튼1
                public const int STORE_POP_TEXT_RECOMMEND_COUNT = 60403007; // 추천 가능(21/21) -> 21/21
                
                /// <summary>
                /// Menu ordinals in group 625 present here are 001–005, 009, 010 and 013–017. The
                /// special-goods tab uses 21700010 instead.
                /// </summary>
                public const int STORE_POP_MENU_DIAMOND = 62503001; // 상점 - 메뉴 - 보석 / 보유 금액 변경
                public const int STORE_POP_MENU_RHYTHM_POINT = 62503002; // 상점 - 메뉴 - 리듬 포인트 / 보유 금액 변경
                public const int STORE_POP_MENU_HEADPHONE = 62503003; // 상점 - 메뉴 - 헤드폰 / 보유 금액 변경
                public const int STORE_POP_MENU_CARD_PACK = 62503004; // 상점 - 메뉴 - 카드팩
                public const int STORE_POP_MENU_INVEN_EXPAND = 62503005; // 상점 - 메뉴 - 카드 인벤 확장
                public const int STORE_POP_MENU_RECOMMEND = 62503009; // 상점 - 메뉴 - 추천

                public const int STORE_POP_MENU_SPECIAL = 21700010; // 상점 - 메뉴 - 스페셜 상품
                public const int STORE_POP_TEXT_RECOMMEND_TIME_LIMIT_HEADER = 62503010; // 상점 - 추천 탭 - 한정 남은 시간 헤더
                /// <summary>
                /// This id belongs to the store menu range, although it labels a currency symbol
                /// and not a menu entry.
                /// </summary>
                public const int STORE_POP_TEXT_DEFAULT_CURRENCY_SYMBOL = 62503013; // 상점 - 기본 통화 기호 (₩)
                public const int STORE_POP_TEXT_RECOMMEND_EMPTY = 62503014; // 상점 - 추천 상품 없음 (-)
                public const int STORE_POP_TEXT_RECOMMEND_TIME_LIMIT_DAY = 62503015; // 상점 - 추천 탭 - 한정 남은 시간 일
                public const int STORE_POP_TEXT_RECOMMEND_TIME_LIMIT_HOUR = 62503016; // 상점 - 추천 탭 - 한정 남은 시간 시간
                public const int STORE_POP_TEXT_RECOMMEND_TIME_LIMIT_MINUTE = 62503017; // 상점 - 추천 탭 - 한정 남은 시간 분
                
                ///////////////// 상점 구매 ////////////////

                public const int STORE_BUY_POP_ICON = 60201001; // 상점 구매 팝업 - 아이콘
                /// <summary>
                /// Group 602 has no kind-03 id. The cancel button is ordinal 002 under kind 04.
                /// </summary>
                public const int STORE_BUY_POP_TITLE = 60202001; // 상점 구매 팝업 - 타이틀
                public const int STORE_BUY_POP_BTN1 = 60204001; // 상점 구매 팝업 - 버튼1
                public const int STORE_BUY_POP_BTN_CANCEL = 60204002; // 상점 구매 팝업 - 취소 버튼

                ///////////////// 상점 구매 성공 ////////////////
                
                public const int STORE_BUY_SUCCEED_POP_ICON = 60301001; // 상점 구매 성공 팝업 - 아이콘
                /// <summary>
                /// Group 603 has one id per kind.
                /// </summary>
                public const int STORE_BUY_SUCCEED_POP_TITLE = 60302001; // 상점 구매 성공 팝업 - 타이틀
                public const int STORE_BUY_SUCCEED_POP_MSG = 60303001; // 상점 구매 성공 팝업 - 메세지
                public const int STORE_BUY_SUCCEED_POP_BTN1 = 60304001; // 상점 구매 성공 팝업 - 버튼1
                
                ///////////////// 상점 구매 실패 ////////////////
                
                public const int STORE_BUY_FAILED_POP_ICON = 60401001; // 상점 구매 실패 팝업 - 아이콘
                /// <summary>
                /// Failure messages take kind-03 ordinals 001–006 here and 007 above, with one more
                /// in the 217 run.
                /// </summary>
                public const int STORE_BUY_FAILED_POP_TITLE = 60402001; // 상점 구매 실패 팝업 - 타이틀
                public const int STORE_BUY_FAILED_POP_MSG_DIAMOND = 60403001; // 상점 구매 실패 팝업 - 메세지(보석 부족)
                public const int STORE_BUY_FAILED_POP_MSG_RHYTHM_POINT = 60403002; // 상점 구매 실패 팝업 - 메세지(리듬포인트 부족)
                public const int STORE_BUY_FAILED_POP_MSG_HEADPHONE = 60403003; // 상점 구매 실패 팝업 - 메세지(헤드폰 부족)
                public const int STORE_BUY_FAILED_POP_MSG_INVEN_FULL = 60403004; // 상점 구매 실패 팝업 - 메세지(인벤토리 부족)
                public const int STORE_BUY_FAILED_POP_MSG_INVEN_EXPAND_OVER = 60403005; // 상점 구매 실패 팝업 - 메세지(인벤토리 확장 초과)
                public const int STORE_SEND_GIFT_FAILED_POP_MSG = 60403006; // 상점 구매 실패 팝업 - 선물 전송 실패 메세지
                public const int STORE_BUY_FAILED_POP_MSG_ITEM_UPDATE = 21700020; // 상점 구매 실패 팝업 - 아이템 갱신 메세지

                /// <summary>
                /// One button serves every failure message in this group.
                /// </summary>
                public const int STORE_BUY_FAILED_POP_BTN1 = 60404001; // 상점 구매 실패 팝업 - 버튼1

                ///////////////// 선물 상품 카드 선택(1700061) ////////////////
                
                public const int SELECT_CARD_GROUP_POP_ICON = 60405001; // 선물 상품 팝업 - 아이콘
                /// <summary>
                /// These four ids run straight from 60405001 to 60405004 under field 05, not
                /// through the icon, title and button kinds.
                /// </summary>
                public const int SELECT_CARD_GROUP_POP_TITLE = 60405002; // 선물 상품 팝업 - 타이틀
                public const int SELECT_CARD_GROUP_POP_SELECT = 60405003; // 선물 상품 팝업 - 버튼1
                public const int SELECT_CARD_GROUP_POP_CANCEL = 60405004; // 선물 상품 팝업 - 버튼2

                ///////////////// 상점 구매 실패 IAP ////////////////
                
                public const int FAILED_IAP_POP_ICON = 60601001; // 상점 구매 IAP실패 팝업 - 아이콘
                /// <summary>
                /// IAP failure messages take kind-03 ordinals 001–011 in group 606, one per cause.
                /// </summary>
                public const int FAILED_IAP_POP_TITLE = 60602001; // 상점 구매 IAP실패 팝업 - 타이틀
                public const int FAILED_IAP_POP_MSG = 60603001; // 상점 구매 IAP실패 팝업 - Generic메세지
                public const int FAILED_IAP_POP_MSG_ALREADY = 60603002; // 상점 구매 IAP실패 팝업 - Unity IAP Duplicate 메세지
                public const int FAILED_IAP_POP_MSG_3RD = 60603003; // BillingResult.ITEM_ALREADY_OWNED
                /// <summary>
                /// These six ids take ordinals 004–009 in the same order as the codes quoted beside
                /// them, one step each.
                /// </summary>
                public const int FAILED_IAP_APPSTORE_BAD_DATA = 60603004; // appstore BAD_DATA("24005001");
                public const int FAILED_IAP_APPSTORE_INVALID_RECEIPT = 60603005; // appstore INVALID_RECEIPT("24005002");
                public const int FAILED_IAP_APPSTORE_INVALID_SHARED_SECRET_KEY = 60603006; // appstore INVALID_SHARED_SECRET_KEY("24005003");
                public const int FAILED_IAP_APPSTORE_INVALID_RECEIPT_SERVER = 60603007; // appstore INVALID_RECEIPT_SERVER("24005004");
                public const int FAILED_IAP_APPSTORE_SUBSCRIPTION = 60603008; // appstore SUBSCRIPTION("24005005"); // 정기구독 에러
                public const int FAILED_IAP_APPSTORE_BAD_JSON = 60603009; // appstore BAD_JSON("24005006");
                /// <summary>
                /// This id and the next continue the same kind-03 ordinals, 010 and 011.
                /// </summary>
                public const int FAILED_IAP_UNAVAILABLE = 60603010; // Unavailable 메세지
                public const int FAILED_IAP_GOOGLEPLAY_ALREADY_OWN = 60603011; // googleplay OWN_ALREADY 메세지
                
                public const int FAILED_IAP_POP_BTN1 = 60604001; // 상점 구매 IAP실패 팝업 - 버튼1
                /// <summary>
                /// This title uses group 607, not the 606 group of the lines above it.
                /// </summary>
                public const int NOTICE_POP_TITLE = 60702001; // 상점 구매 IAP실패 팝업 - 버튼1
                ///////////////// 상점 구매 IAP실패 - 승인되지 않음 에러메시지(ERROR_CODE = 24984001) ////////////////
                
                public const int FAILED_IAP_CRITICAL_ERROR_POP_ICON = 61101001; // 상점 구매 IAP실패 팝업 - 아이콘
                /// <summary>
                /// Group 611 uses one id per kind.
                /// </summary>
                public const int FAILED_IAP_CRITICAL_ERROR_POP_TITLE = 61102001; // 상점 구매 IAP실패 팝업 - 타이틀
                public const int FAILED_IAP_CRITICAL_ERROR_POP_MSG = 61103001; // 상점 구매 IAP실패 팝업 - 메세지
                public const int FAILED_IAP_CRITICAL_ERROR_POP_BTN1 = 61104001; // 상점 구매 IAP실패 팝업 - 버튼1
                
                ///////////////// 상점 구매 취소 팝업 ////////////////
                
                public const int STORE_BUY_CANCEL_POP_ICON = 61301001; // 상점 구매 취소 팝업 - 아이콘
                /// <summary>
                /// Group 613 uses one id per kind.
                /// </summary>
                public const int STORE_BUY_CANCEL_POP_TITLE = 61302001; // 상점 구매 취소 팝업 - 타이틀
                public const int STORE_BUY_CANCEL_POP_MSG = 61303001; // 상점 구매 취소 팝업 - 메세지
                public const int STORE_BUY_CANCEL_POP_BTN1 = 61304001; // 상점 구매 취소 팝업 - 버튼1
                
                
                ///////////////// 선물 팝업 ////////////////
                
                public const int GIFT_POP_ICON = 61701001; // 선물 팝업 - 아이콘
                /// <summary>
                /// The four kind-03 ids share group 617 and differ only in ordinal, 001–004.
                /// </summary>
                public const int GIFT_POP_TITLE = 61702001; // 선물 팝업 - 타이틀
                public const int GIFT_POP_MSG1 = 61703001; // 선물 팝업 - 메시지
                public const int GIFT_POP_TEXT_NICKNAME = 61703002; // 선물 팝업 - 닉네임 장문 & 하이퍼링크
                public const int GIFT_POP_MSG2 = 61703003; // 선물 팝업 - 메시지2
                public const int GIFT_POP_TEXT_MSG = 61703004; // 선물 팝업 - 메시지 아무 텍스트 표시
                public const int GIFT_POP_BTN1 = 61704001; // 선물 팝업 - 버튼1
                public const int GIFT_POP_BTN2 = 61704002; // 선물 팝업 - 버튼2

                //////////////////// 선물 보낼 수 없음 팝업 ////////////////

                public const int FAILED_GIFT_POP_ICON = 61801001; // 선물 보낼 수 없음 팝업 - 아이콘
                /// <summary>
                /// The low-diamond message uses group 641 while the rest of this popup uses 618.
                /// Look it up by its own value.
                /// </summary>
                public const int FAILED_GIFT_POP_TITLE = 61802001; // 선물 보낼 수 없음 팝업 - 타이틀
                public const int FAILED_GIFT_POP_MSG_NOT_FOUND = 61803001; // 선물 보낼 수 없음 팝업 - 메시지(닉네임을 찾을 수 없음)
                public const int FAILED_GIFT_POP_MSG_SELF = 61803002; // 선물 보낼 수 없음 팝업 - 메시지(자신의 닉네임)
                public const int FAILED_GIFT_POP_MSG_DIAMOND = 64103001; // 선물 보낼 수 없음 팝업 - 메시지(보석 부족)
                public const int FAILED_GIFT_POP_BTN1 = 61804001; // 선물 보낼 수 없음 팝업 - 버튼1

                ////////////////////// 선물 확인 팝업 /////////////////////////////////

                public const int CONFIRM_GIFT_POP_MSG1 = 61903001; // 선물 확인 팝업 - 메시지(보석 부족)
                /// <summary>
                /// Group 619 has one message and two buttons, with no icon or title.
                /// </summary>
                public const int CONFIRM_GIFT_POP_BTN1 = 61904001; // 선물 확인 팝업 - 버튼1
                public const int CONFIRM_GIFT_POP_BTN2 = 61904002; // 선물 확인 팝업 - 버튼2

                //////////////////// 선물 전송 성공 팝업 ////////////////
                public const int SUCCESS_GIFT_POP_ICON = 62001001; // 선물 전송 성공 팝업 - 아이콘
                /// <summary>
                /// Group 620 uses one id per kind.
                /// </summary>
                public const int SUCCESS_GIFT_POP_TITLE = 62002001; // 선물 전송 성공 팝업 - 타이틀
                public const int SUCCESS_GIFT_POP_MSG1 = 62003001; // 선물 전송 성공 팝업 - 메시지(보석 부족)
                public const int SUCCESS_GIFT_POP_BTN1 = 62004001; // 선물 전송 성공 팝업 - 버튼1
                
                
                ///////////////// 기프트 구매 에러 시장처 ////////////////

                public const int FAILED_BUY_MARKET_COMMON_ICON = 62301001; // 기프트 구매 에러 시장처 팝업 - 아이콘
                /// <summary>
                /// Group 623 uses one id per kind.
                /// </summary>
                public const int FAILED_BUY_MARKET_COMMON_TITLE = 62302001; // 기프트 구매 에러 시장처 팝업 - 타이틀
                public const int FAILED_BUY_MARKET_COMMON_MSG1 = 62303001; // 기프트 구매 에러 시장처 팝업 - 메시지
                public const int FAILED_BUY_MARKET_COMMON_BTN1 = 62304001; // 기프트 구매 에러 시장처 팝업 - 버튼1
                
                ///////////////// 구매실패 재조회 확인 팝업  ////////////////

                public const int FAILED_IAP_RETRY_POP_ICON = 62441001; // 구매실패 재조회 확인 팝업 - 아이콘
                /// <summary>
                /// The retry popup uses sub-digit 4 in group 624 (62441001 and so on).
                /// </summary>
                public const int FAILED_IAP_RETRY_POP_TITLE = 62442001; // 구매실패 재조회 확인 팝업 - 타이틀
                public const int FAILED_IAP_RETRY_POP_MSG1 = 62443001; // 구매실패 재조회 확인 팝업 - 메시지
                public const int FAILED_IAP_RETRY_POP_BTN1 = 62444001; // 구매실패 재조회 확인 팝업 - 버튼1
                public const int FAILED_IAP_RETRY_POP_BTN2 = 62444002; // 구매실패 재조회 확인 팝업 - 버튼2

                ///////////////// 구매실패 기기정보 확인 팝업  ////////////////

                public const int FAILED_IAP_CHANNEL_ICON = 62601001; // 구매실패 기기정보 확인 팝업 - 아이콘
                /// <summary>
                /// Group 626 uses one id per kind.
                /// </summary>
                public const int FAILED_IAP_CHANNEL_TITLE = 62602001; // 구매실패 기기정보 확인 팝업 - 타이틀
                public const int FAILED_IAP_CHANNEL_MSG1 = 62603001; // 구매실패 기기정보 확인 팝업 - 메시지
                public const int FAILED_IAP_CHANNEL_BTN1 = 62604001; // 구매실패 기기정보 확인 팝업 - 버튼1

                ///////////////// 구매확인팝업 ////////////////
                public const int STORE_BUY_CONFIRM_POP_ICON = 62701001; // 구매확인 팝업 - 아이콘
                /// <summary>
                /// The confirm popup's icon, title and message use group 627, but its buttons use
                /// 61404001 and 61404002.
                /// </summary>
                public const int STORE_BUY_CONFIRM_POP_TITLE = 62702001; // 구매확인 팝업 - 타이틀
                public const int STORE_BUY_CONFIRM_POP_MSG = 62703001; // 구매확인 팝업 - 버튼1
                public const int STORE_BUY_CONFIRM_POP_BTN1 = 61404001; // 구매확인 팝업 - 버튼1
                public const int STORE_BUY_CONFIRM_POP_BTN2 = 61404002; // 구매확인 팝업 - 버튼2
                
                ///////////////// 스페셜 판매 팝업 ////////////////
                
                public const int DETAIL_DESCRIPTION_POP_ICON = 63201001; // 스페셜 판매 팝업 - 아이콘
                /// <summary>
                /// Group 632 has no kind-03 id.
                /// </summary>
                public const int DATAIL_DESCRIPTION_POP_TITLE = 63202001; // 스페셜 판매 팝업 - 타이틀
                public const int DATAIL_DESCRIPTION_POP_BTN1 = 63204001; // 스페셜 판매 팝업 - 버튼1
                
                //////////////////// 스페셜 구매 횟수 초과 확인 팝업 ////////////////
                
                public const int STORE_BUY_EXCEEDED_NUMBER_POP_ICON = 65101001; // 스페셜 구매 횟수 초과 팝업 - 아이콘
                /// <summary>
                /// These four ids run straight from 65101001 to 65101004 and don't use the kind
                /// field.
                /// </summary>
                public const int STORE_BUY_EXCEEDED_NUMBER_POP_TITLE = 65101002; // 스페셜 구매 횟수 초과 팝업 - 타이틀
                public const int STORE_BUY_EXCEEDED_NUMBER_POP_MSG = 65101003; // 스페셜 구매 횟수 초과 팝업 - 메시지
                public const int STORE_BUY_EXCEEDED_NUMBER_POP_BTN1 = 65101004; // 스페셜 구매 횟수 초과 팝업 - 버튼1
                
                ///////////////// 지인샵 선물 ////////////////
                public const int MESSAGE_FRIENDS_SHOP_GIFT_MESSAGE = 70203001; // 수신메시지
                /// <summary>
                /// The message and subject take group 702 with kinds 03 and 04.
                /// </summary>
                public const int MESSAGE_FRIENDS_SHOP_GIFT_SUBJECT = 70204001; // 수신메시지 - 보낸유저 닉네임 반환값
                /// <summary>
                /// This count label comes from the 217 run even though it sits in this section.
                /// </summary>
                public const int SPECIAL_STORE_HAVE_COUNT = 21700012; // 스페셜 상품 팝업 - 보유수량
                
                ///////////////// 선물함 - 선물 만료 팝업 ////////////////
                
                public const int MESSAGE_EXPIRED_POP_ICON = 70301001; // 선물 만료 팝업 - 아이콘
                /// <summary>
                /// Group 703 uses one id per kind.
                /// </summary>
                public const int MESSAGE_EXPIRED_POP_TITLE = 70302001; // 선물 만료 팝업 - 타이틀
                public const int MESSAGE_EXPIRED_POP_MSG = 70303001; // 선물 만료 팝업 - 버튼1
                public const int MESSAGE_EXPIRED_POP_BTN1 = 70304001; // 선물 만료 팝업 - 버튼1
                
                ///////////////// 선물함 - 수신함 - 선물 목록 팝업 ////////////////
                
                public const int MESSAGE_LIST_POP_ICON = 70401001; // 수신함 - 선물 목록 팝업 - 아이콘
                /// <summary>
                /// The four remaining-time units use consecutive ordinals 001–004 (day, hour,
                /// minute, second), so unit n equals 70403000 + n.
                /// </summary>
                public const int MESSAGE_LIST_POP_TITLE = 70402001; // 수신함 - 선물 목록 팝업 - 타이틀
                public const int MESSAGE_LIST_POP_TEXT_REMAINING_D = 70403001; // 수신함 - 선물 목록 팝업 - 남은 시간 (일)
                public const int MESSAGE_LIST_POP_TEXT_REMAINING_H = 70403002; // 수신함 - 선물 목록 팝업 - 남은 시간 (시간)
                public const int MESSAGE_LIST_POP_TEXT_REMAINING_M = 70403003; // 수신함 - 선물 목록 팝업 - 남은 시간 (분)
                public const int MESSAGE_LIST_POP_TEXT_REMAINING_S = 70403004; // 수신함 - 선물 목록 팝업 - 남은 시간 (초)
                public const int MESSAGE_LIST_POP_TEXT_FROM = 70403005; // 수신함 - 선물 목록 팝업 - 발신인
                public const int MESSAGE_LIST_POP_TEXT_SUPERSTAR = 70403006; // 수신함 - 선물 목록 팝업 - 슈퍼스타
                public const int MESSAGE_LIST_POP_TEXT_EXPIRED = 70403007; // 수신함 - 선물 목록 팝업 - 유효기한이 경과되었습니다.
                public const int MESSAGE_LIST_POP_TEXT_NOTIFY = 70403008; // 수신함 - 수신함 선물 목록
                public const int MESSAGE_LIST_POP_TEXT_EMPTY = 70403009; // 수신함 - 선물이 없습니다
                
                /// <summary>
                /// The sender label uses group 706, which also holds the reward popup below.
                /// </summary>
                public const int MESSAGE_LIST_POP_TEXT_SENDER = 70605001; // 수신함 - 선물 목록 팝업 - 보낸 사람
                
                ///////////////// 선물함 - 수신함 - 선물 확인 팝업 ////////////////
                
                public const int MESSAGE_CONTENTS_POP_ICON = 70501001; // 수신함 - 선물 확인 팝업 -  아이콘
                /// <summary>
                /// Both receive buttons use kind 04 in group 705, ordinal 001 for one gift and 002
                /// for all.
                /// </summary>
                public const int MESSAGE_CONTENTS_POP_TITLE = 70502001; // 수신함 - 선물 확인 팝업 -  타이틀
                public const int MESSAGE_CONTENTS_POP_BTN_GET_REWARD = 70504001; // 수신함 - 선물 확인 팝업 -  단일 선물 수령 버튼
                public const int MESSAGE_LIST_POP_BTN_GET_REWARD_ALL = 70504002; // 수신함 - 선물 확인 팝업 -  전체 수령 버튼
                
                ///////////////// 선물함 - 수신함 - 선물 수령 완료 팝업 ////////////////
                
                public const int MESSAGE_REWARD_POP_ICON = 70601001; // 수신함 - 선물 수령 완료 팝업 - 아이콘
                /// <summary>
                /// Group 706 also holds 70603001 and 70605001, defined elsewhere in this file.
                /// </summary>
                public const int MESSAGE_REWARD_POP_TITLE = 70602001; // 수신함 - 선물 수령 완료 팝업 - 타이틀
                public const int MESSAGE_REWARD_POP_BTN1 = 70604001; // 수신함 - 선물 수령 완료 팝업 - 버튼1
                
                ///////////////// 곡선택 ////////////////
                
                public const int SELECT_MUSIC_TEXT_STAR_COUNT = 80901001; // 곡선택 - 하단 중앙 2/10 -> 2 년결합 불필요
                /// <summary>
                /// The playlist text uses group 801, apart from the 809 and 801-kind-04 ids beside
                /// it.
                /// </summary>
                public const int SELECT_MUSIC_TEXT_PLAYLIST = 80103007;
                public const int SELECT_MUSIC_BTN_START = 80104001; // 곡선택 - 상단 버튼
                
                ///////////////// 곡선택 - 우측 랭킹 기록 ////////////////
                
                public const int RECORD_TEXT_NO_USER = 80303001; // 기록 - 기록이 없습니다

                /// <summary>
                /// Both record texts use group 803 and differ only in ordinal.
                /// </summary>
                public const int RECORD_TEXT_NO_RECORD = 80303002; // 기록 - 비회원으로 진행
                
                ///////////////// 곡선택 - 우측 랭킹보기 팝업 ////////////////

                public const int MUSIC_RANKING_POP_ICON = 80401001; // 랭킹보기(세계 랭킹) 팝업 - 아이콘
                /// <summary>
                /// Group 804 has no kind-03 id.
                /// </summary>
                public const int MUSIC_RANKING_POP_TITLE = 80402001; // 랭킹보기(세계 랭킹) 팝업 - 타이틀
                public const int MUSIC_RANKING_POP_BTN1 = 80404001; // 랭킹보기(세계 랭킹) 팝업 - 버튼1
                
                ///////////////// 인게임 로딩 ////////////////
                
                public const int INGAME_LOADING_TEXT_DIFFICULT_EASY = 90103001; // 인게임로딩 - 난이도 상단 중앙 (Easy)
                /// <summary>
                /// Difficulty ids are consecutive: EASY + 1 = NORMAL and EASY + 2 = HARD.
                /// </summary>
                public const int INGAME_LOADING_TEXT_DIFFICULT_NORMAL = 90103002;
                public const int INGAME_LOADING_TEXT_DIFFICULT_HARD = 90103003;
                
                public const int INGAME_LOADING_TEXT_REWARD_HEADER_MISSION = 90203001; // 인게임로딩 - 획득할 보상 (하단왼쪽) - 헤더?
                /// <summary>
                /// From here on each loading label has its own group (902 to 909), and the ordinal
                /// also climbs: 90403006, 90503007, and so on up to 90903011.
                /// </summary>
                public const int INGAME_LOADING_TEXT_REWARD_HEADER_CHALLENGE = 90303001; // 인게임로딩 - 보석가격 (하단오른쪽)
                
                public const int INGAME_LOADING_TEXT_CLEAR = 90403006; // 인게임로딩 - 오른쪽 타이틀 헤더
                
                public const int INGAME_LOADING_TEXT_CHALLENGE_SCORE = 90503007; // 인게임로딩 - 도전하기 / 중앙 점수
                
                public const int INGAME_LOADING_TEXT_CLEAR_HEADER_MISSION = 90603008; // 인게임로딩 - 클리어조건 왼쪽
                public const int INGAME_LOADING_TEXT_CLEAR_HEADER_CHALLENGE = 90703009; // 인게임로딩 - 클리어조건 오른쪽
                
                public const int INGAME_LOADING_TEXT_WORLD_HEADER = 90803010; // 인게임로딩 - 도전하기 / 오른쪽 세계랭킹 헤더
                public const int INGAME_LOADING_TEXT_MY_HEADER = 90903011; // 인게임로딩 - 도전하기 / 오른쪽 내 개인랭킹 헤더

                
                ///////////////// 결과 - 신기록 달성 팝업 (도전하기만 사용) ////////////////
                
                public const int RESULT_NEW_RECORD_POP_ICON = 100101001; // 결과 - 신기록 달성 팝업 (도전하기만 사용) - 아이콘
                /// <summary>
                /// Group 1001 uses four digits, so ids here are nine digits long.
                /// </summary>
                public const int RESULT_NEW_RECORD_POP_TITLE_WORLD = 100102001; // 결과 - 신기록 달성 팝업 (도전하기만 사용) - 타이틀
                /// <summary>
                /// The world and personal titles share kind 02 and differ by ordinal, 001 and 002.
                /// </summary>
                public const int RESULT_NEW_RECORD_POP_TITLE_MY = 100102002; // 결과 - 신기록 달성 팝업 (도전하기만 사용) - 타이틀
                public const int RESULT_NEW_RECORD_POP_BTN1 = 100104001; // 결과 - 신기록 달성 팝업 (도전하기만 사용) - 버튼1
                
                ///////////////// 결과 - 랭킹변동 팝업 (도전하기만 사용) ////////////////
                
                public const int RESULT_RANKING_REVERSAL_POP_ICON = 100201001; // 결과 - 랭킹변동 팝업 (도전하기만 사용) - 아이콘
                /// <summary>
                /// Group 1002 uses one id per kind, with no message.
                /// </summary>
                public const int RESULT_RANKING_REVERSAL_POP_TITLE = 100202001; // 결과 - 랭킹변동 팝업 (도전하기만 사용) - 타이틀
                public const int RESULT_RANKING_REVERSAL_POP_BTN1 = 100204001; // 결과 - 랭킹변동 팝업 (도전하기만 사용) - 버튼1

                
                //////////////// 스타리그 참가비 지급 팝업 /////////////////

                public const int LEAGUE_GIVE_HEADPHONE_POP_ICON = 37001001; // 스타리그 참가비 지급 팝업 - 아이콘
                /// <summary>
                /// Group 370 uses one id per kind.
                /// </summary>
                public const int LEAGUE_GIVE_HEADPHONE_POP_TITLE = 37002001; // 스타리그 참가비 지급 팝업 - 타이틀
                public const int LEAGUE_GIVE_HEADPHONE_POP_MSG = 37003001; // 스타리그 참가비 지급 팝업 - 내용
                public const int LEAGUE_GIVE_HEADPHONE_POP_BTN1 = 37004001; // 스타리그 참가비 지급 팝업 - 버튼1

                
                //////////////// 스타리그 랭킹보기 팝업 /////////////////

                public const int LEAGUE_RANKING_POP_ICON = 37101001; // 스타리그 랭킹보기 팝업 - 아이콘
                /// <summary>
                /// Group 371 has no kind-03 id.
                /// </summary>
                public const int LEAGUE_RANKING_POP_TITLE = 37102001; // 스타리그 랭킹보기 팝업 - 타이틀
                public const int LEAGUE_RANKING_POP_BTN1 = 37104001; // 스타리그 랭킹보기 팝업 - 버튼1

                ///////////////// 결과 - 스타리그 리그보상 팝업 (도전하기만 사용) ////////////////
                
                public const int LEAGUE_RESULT_POP_ICON = 100301001; // 결과 - 스타리그 리그보상 팝업 (도전하기만 사용) - 아이콘
                /// <summary>
                /// The title uses 30112001 while icon and button use group 1003.
                /// </summary>
                public const int LEAGUE_RESULT_POP_TITLE = 30112001; // 결과 - 스타리그 리그보상 팝업 (도전하기만 사용) - 타이틀
                public const int LEAGUE_RESULT_POP_BTN1 = 100304001; // 결과 - 스타리그 리그보상 팝업 (도전하기만 사용) - 확인

                /// <summary>
                /// This header text uses group 302, apart from the result ids around it.
                /// </summary>
                public const int LEAGUE_HEADER_TEXT = 30203002;             // 라이트 스탭 도전하기 텍스트

                ///////////////// 결과 - 주인카드 달성 팝업 (도전하기만 사용) ////////////////

                public const int RESULT_RANKING_LEADER_CARD_POP_ICON = 100401001; // 결과 - 주인카드 달성 팝업 (도전하기만 사용) - 아이콘
                /// <summary>
                /// Group 1004 has no kind-03 id.
                /// </summary>
                public const int RESULT_RANKING_LEADER_CARD_POP_TITLE = 100402001; // 결과 - 주인카드 달성 팝업 (도전하기만 사용) - 타이틀
                public const int RESULT_RANKING_LEADER_CARD_POP_BTN1 = 100404001; // 결과 - 주인카드 달성 팝업 (도전하기만 사용) - 버튼1

                ///////////////// 결과 - 게임 보상 팝업 (목표달성하기만 사용) ////////////////

                public const int RESULT_GAME_REWARDS_POP_ICON = 100501001; // 결과 - 게임 보상 팝업 (목표달성하기만 사용) - 아이콘
                /// <summary>
                /// Group 1005 has no kind-03 id.
                /// </summary>
                public const int RESULT_GAME_REWARDS_POP_TITLE = 100502001; // 결과 - 게임 보상 팝업 (목표달성하기만 사용) - 타이틀
                public const int RESULT_GAME_REWARDS_POP_BTN1 = 100504001; // 결과 - 게임 보상 팝업 (목표달성하기만 사용) - 버튼1

                ///////////////// 게임 보상 - 인벤토리 꽉참 - 카드팩상점으로 이동 ////////////////

                public const int REWARD_INVEN_FULL_POP_ICON = 100601001; // 결과 - 게임 보상 -  인벤토리 꽉참 - 카드팩상점으로 이동 - 아이콘
                /// <summary>
                /// Group 1006 uses one id per kind.
                /// </summary>
                public const int REWARD_INVEN_FULL_POP_TITLE = 100602001; // 결과 - 게임 보상 -  인벤토리 꽉참 - 카드팩상점으로 이동 - 타이틀
                public const int REWARD_INVEN_FULL_POP_MSG = 100603001; // 결과 - 게임 보상 -  인벤토리 꽉참 - 카드팩상점으로 이동 - 메시지
                public const int REWARD_INVEN_FULL_POP_BTN1 = 100604001; // 결과 - 게임 보상 -  인벤토리 꽉참 - 카드팩상점으로 이동 - 버튼1
                
                ///////////////// 결과 - TOP ////////////////
                
                public const int RESULT_TEXT_MISSION = 100703001; // 결과 - 우측상단 미션종류
                /// <summary>
                /// Kind-03 ordinals in group 1007 present here are 001–006, 017 and 020.
                /// </summary>
                public const int RESULT_TEXT_TOTAL_SCORE = 100703002;
                public const int RESULT_TEXT_NO_THEME = 100703003; // 결과 - 중간 우측 시작하기(데뷰앨범) 
                public const int RESULT_TEXT_NO_MISSION = 100703004; // 결과 - 중간 우측 시작하기(진행도 없음)
                public const int RESULT_TEXT_MISSION_CLEAR = 100703005; // 결과 - 중간 우측 시작하기(진행도 달성)
                public const int RESULT_TEXT_CHALLENGE = 100703006; // 결과 - 중간 우측 시작하기(도전하기)

                /// <summary>
                /// This checkbox text and the use count further down come from the 217 run.
                /// </summary>
                public const int REWARD_POP_TEXT_KEEP = 21700003; // 팝업 항상삭제 체크박스 텍스트
                public const int REWARD_POP_TEXT_BURNING_TIME = 100703017; // 버닝 타임
                public const int REWARD_POP_TEXT_RETURNED_USER = 100703020; // 재방문

                public const int REWARD_POP_TEXT_USE = 21700013; // 팝업 사용 카운트
                
                /// <summary>
                /// Both result buttons use kind 04 in group 1007, ordinals 001 and 002.
                /// </summary>
                public const int RESULT_BTN_NEXT = 100704001; // 결과 - 하단 오른쪽 버튼1
                public const int RESULT_BTN_RETRY = 100704002; // 결과 - 하단 오른쪽 버튼2
                
                ///////////////// 로그인 팝업 ////////////////
                
                public const int LOGIN_POP_ICON = 110101001; // 로그인 팝업 - 아이콘
                /// <summary>
                /// The button is listed before the text headers. File order does not follow value
                /// order here.
                /// </summary>
                public const int LOGIN_POP_TITLE = 110102001; // 로그인 팝업 - 타이틀
                public const int LOGIN_POP_BTN1 = 110104001; // 로그인 팝업 - 버튼1
                public const int LOGIN_POP_TEXT_EMAIL_HEADER = 110103001; // 로그인 팝업 - 입력란 - 이메일 헤더 텍스트
                public const int LOGIN_POP_TEXT_PASSWORD_HEADER = 110103002; // 로그인 팝업 - 입력란 - 패스워드 헤더 텍스트
                
                ///////////////// 로그인 성공 팝업 ////////////////
                
                public const int SUCCEED_LOGIN_POP_ICON = 110201001; // 로그인 성공 팝업 - 아이콘
                /// <summary>
                /// Group 1102 uses one id per kind.
                /// </summary>
                public const int SUCCEED_LOGIN_POP_TITLE = 110202001; // 로그인 성공 팝업 - 타이틀
                public const int SUCCEED_LOGIN_POP_MSG = 110203001; // 로그인 성공 팝업 - 메시지
                public const int SUCCEED_LOGIN_POP_BTN1 = 110204001; // 로그인 성공 팝업 - 버튼1
                
                ///////////////// 로그인 실패 팝업 ////////////////
                
                public const int FAILED_LOGIN_POP_ICON = 110301001; // 로그인 실패 팝업 - 아이콘
                /// <summary>
                /// Group 1103 also holds 110313001, under sub-digit 1, defined in the nickname
                /// section.
                /// </summary>
                public const int FAILED_LOGIN_POP_TITLE = 110302001; // 로그인 실패 팝업 - 타이틀
                public const int FAILED_LOGIN_POP_MSG = 110303001; // 로그인 실패 팝업 - 메시지
                public const int FAILED_LOGIN_POP_BTN1 = 110304001; // 로그인 실패 팝업 - 버튼1
                
                ///////////////// 회원가입안내 팝업 ////////////////
                
                public const int SIGN_UP_POP_ICON = 110401001; // 회원가입안내 팝업(가입하기만 사용) - 아이콘
                /// <summary>
                /// The card-pack reward text uses 40105001 in group 401, not group 1104.
                /// </summary>
                public const int SIGN_UP_POP_TITLE = 110402001; // 회원가입안내 팝업(가입하기만 사용) - 타이틀
                public const int SIGN_UP_POP_TEXT_GIFT = 110403001; // 회원가입안내 팝업(가입하기만 사용) - 메시지
                public const int SIGN_UP_POP_TEXT_SECURITY = 110403002; // 회원가입안내 팝업(가입하기만 사용) - 메시지
                public const int SIGN_UP_POP_TEXT_CARD_PACK = 40105001; // 회원가입안내 팝업(가입하기만 사용) - 회원가입 보상 텍스트
                
                ///////////////// 회원가입 선택했을 때 팝업 ////////////////
                
                public const int SIGN_UP_NEW_POP_MSG = 110403004; // 회원가입 팝업 - 메시지
                /// <summary>
                /// The message continues the group-1104 kind-03 ordinals at 004, and its two
                /// buttons are 110404001 and 110404002.
                /// </summary>
                public const int SIGN_UP_NEW_POP_BTN1 = 110404001; // 회원가입 팝업 - 버튼1
                public const int SIGN_UP_NEW_POP_BTN2 = 110404002; // 회원가입 팝업 - 버튼2
                
                ///////////////// 회원가입 입력 팝업 ////////////////
                
                public const int SIGN_UP_INPUT_POP_TEXT = 110503001; // 회원가입 가입하기 팝업 텍스트
                /// <summary>
                /// Group 1105 has one button and four kind-03 texts, ordinals 001–004.
                /// </summary>
                public const int SIGN_UP_INPUT_POP_BTN = 110504001; // 회원가입 가입하기 팝업 버튼
                public const int SIGN_UP_INPUT_POP_EMAIL_HEADER = 110503002; // 회원가입 가입하기 팝업 이메일 타이틀
                public const int SIGN_UP_INPUT_POP_PASSWORD_HEADER = 110503003; // 회원가입 가입하기 팝업 비밀번호 타이틀
                public const int SIGN_UP_INPUT_POP_RETYPE_PASSWORD_HEADER = 110503004; // 회원가입 가입하기 팝업 비밀번호 확인 타이틀
                
                ///////////////// 회원가입 가입하기 확인 팝업 ////////////////
                
                public const int SIGN_UP_CONFIRM_POP_TEXT = 110603001; // 회원가입 가입하기 확인 팝업 - 텍스트
                /// <summary>
                /// Group 1106 has three kind-03 texts and two buttons.
                /// </summary>
                public const int SIGN_UP_CONFIRM_POP_MSG1 = 110603002; // 회원가입 가입하기 확인 팝업 - 메시지1
                public const int SIGN_UP_CONFIRM_POP_MSG2 = 110603003; // 회원가입 가입하기 확인 팝업 - 메시지2
                public const int SIGN_UP_CONFIRM_POP_BTN1 = 110604001; // 회원가입 가입하기 확인 팝업 - 버튼1
                public const int SIGN_UP_CONFIRM_POP_BTN2 = 110604002; // 회원가입 가입하기 확인 팝업 - 버튼2
                
                ///////////////// 회원가입 완료 팝업 ////////////////
                
                public const int SIGN_UP_RESULT_POP_MSG = 110703001; // 회원가입 완료 팝업 - 내용
                /// <summary>
                /// Group 1107 has one message and one button.
                /// </summary>
                public const int SIGN_UP_RESULT_POP_BTN1 = 110704001; // 회원가입 완료 팝업 - 버튼1
                
                ///////////////// 회원가입 실패 팝업 ////////////////
                
                public const int SIGN_UP_FAIL_POP_MSG1 = 110803001; // 회원가입 완료 팝업 - 내용1
                /// <summary>
                /// The buttons of group 1108 take ordinals 002 and 003, not 001.
                /// </summary>
                public const int SIGN_UP_FAIL_POP_MSG2 = 110803002; // 회원가입 완료 팝업 - 내용2
                public const int SIGN_UP_FAIL_POP_BTN2 = 110804002; // 회원가입 완료 팝업 - 버튼2
                public const int SIGN_UP_FAIL_POP_BTN3 = 110804003; // 회원가입 완료 팝업 - 버튼3

                ///////////////// 이메일 변경 팝업 ////////////////
                
                public const int CHANGE_EMAIL_POP_ICON = 111001001; // 이메일 변경 팝업 - 아이콘
                /// <summary>
                /// Group 1110 has three input headers under kind 03, ordinals 001–003.
                /// </summary>
                public const int CHANGE_EMAIL_POP_TITLE = 111002001; // 이메일 변경 팝업 - 타이틀
                public const int CHANGE_EMAIL_POP_BTN1 = 111004001; // 이메일 변경 팝업 - 버튼1
                public const int CHANGE_EMAIL_POP_TEXT_EMAIL_OLD_HEADER = 111003001; // 이메일 변경 팝업 - 이전 이메일
                public const int CHANGE_EMAIL_POP_TEXT_EMAIL_HEADER = 111003002; // 이메일 변경 팝업 - 이메일
                public const int CHANGE_EMAIL_POP_TEXT_PASSWORD_HEADER = 111003003; // 이메일 변경 팝업 - 비밀번호
                
                ///////////////// 이메일 변경 성공 팝업 ////////////////
                
                public const int SUCCEED_EMAIL_POP_ICON = 111101001; // 이메일 변경 성공 팝업 - 아이콘
                /// <summary>
                /// Group 1111 has no title id.
                /// </summary>
                public const int SUCCEED_EMAIL_POP_MSG = 111103001; // 이메일 변경 성공 팝업 - 메시지
                public const int SUCCEED_EMAIL_POP_BTN1 = 111104001; // 이메일 변경 성공 팝업 - 버튼1
                
                ///////////////// 이메일 변경 실패 팝업 ////////////////
                
                public const int FAILED_EMAIL_POP_ICON = 111201001; // 이메일 변경 실패 팝업 - 아이콘
                /// <summary>
                /// This and the next message share kind 03 and differ by ordinal, 001 and 002.
                /// </summary>
                public const int FAILED_EMAIL_POP_MSG_INCORRECT = 111203001; // 이메일 변경 실패 팝업 - 메시지
                public const int FAILED_EMAIL_POP_MSG_EXISTS = 111203002;
                public const int FAILED_EMAIL_POP_BTN1 = 111204001; // 이메일 변경 실패 팝업 - 버튼1
                
                ///////////////// 비밀번호 변경 팝업 ////////////////
                
                public const int CHANGE_PASSWORD_POP_ICON = 111301001; // 비밀번호 변경 팝업 - 아이콘
                /// <summary>
                /// The three input headers take kind-03 ordinals 001–003 in group 1113.
                /// </summary>
                public const int CHANGE_PASSWORD_POP_TITLE = 111302001; // 비밀번호 변경 팝업 - 타이틀
                public const int CHANGE_PASSWORD_POP_TEXT_HEADER = 111303001; // 비밀번호 변경 팝업 - 입력창 타이틀
                public const int CHANGE_PASSWORD_POP_TEXT_NEW_HEADER = 111303002; // 비밀번호 변경 팝업 - 입력창 신규 비밀번호
                public const int CHANGE_PASSWORD_POP_TEXT_NEW_RE_HEADER = 111303003; // 비밀번호 변경 팝업 - 입력창 신규 비밀번호 확인
                public const int CHANGE_PASSWORD_POP_BTN1 = 111304001; // 비밀번호 변경 팝업 - 버튼1
                
                ///////////////// 비밀번호 변경 성공 팝업 ////////////////
                
                public const int SUCCEED_PASSWORD_POP_ICON = 111401001; // 비밀번호 변경 성공 팝업 - 아이콘
                /// <summary>
                /// Group 1114 has no title id.
                /// </summary>
                public const int SUCCEED_PASSWORD_POP_MSG = 111403001; // 비밀번호 변경 성공 팝업 - 메시지
                public const int SUCCEED_PASSWORD_POP_BTN1 = 111404001; // 비밀번호 변경 성공 팝업 - 버튼1
                
                ///////////////// 비밀번호 변경 실패 팝업 ////////////////
                
                public const int FAILED_PASSWORD_POP_ICON = 111501001; // 비밀번호 변경 실패 팝업 - 아이콘
                /// <summary>
                /// Group 1115 has no title id.
                /// </summary>
                public const int FAILED_PASSWORD_POP_MSG = 111503001; // 비밀번호 변경 실패 팝업 - 메시지
                public const int FAILED_PASSWORD_POP_BTN1 = 111504001; // 비밀번호 변경 실패 팝업 - 버튼1
                
                ///////////////// 다른 계정으로 로그인 팝업 ////////////////

                public const int ANOTHER_LOGIN_POP_ICON = 111601001; // 다른 계정으로 로그인 팝업 - 아이콘
                /// <summary>
                /// Group 1116 has no kind-03 id.
                /// </summary>
                public const int ANOTHER_LOGIN_POP_TITLE = 111602001; // 다른 계정으로 로그인 팝업 - 타이틀
                public const int ANOTHER_LOGIN_POP_BTN1 = 111604001; // 다른 계정으로 로그인 팝업 - 버튼1

                ///////////////// 이메일 형식이 올바르지 않습니다. 비밀번호와 비밀번호확인이 일치하지 않습니다. 비밀번호는 (예) 6자 이상 입력해 주세요. 현재 비밀번호는 8자 이상 입력해 주세요. 새로운 비밀번호와 비밀번호확인이 일치하지 않습니다. 새로운 비밀번호는 8자 이상 입력해 주세요. ////////////////

                public const int VERIFY_TEXT_EMAIL_NOT_VALID = 111703002; // 이메일 형식이 올바르지 않음
                /// <summary>
                /// Validation texts take ordinals 002–007 in group 1117, starting after 111703001.
                /// </summary>
                public const int VERIFY_TEXT_PASSWORD_NOT_MATCH = 111703003; // 비밀번호와 비밀번호확인이 일치하지 않음
                public const int VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID = 111703004; // 비밀번호는 (예) 6자 이상 입력해 주세요
                public const int VERIFY_TEXT_CURRENT_PASSWORD_LENGTH_NOT_VALID = 111703005; // 현재 비밀번호는 8자 이상 입력해 주세요
                public const int VERIFY_TEXT_NEW_PASSWORD_NOT_MATCH = 111703006; // 새로운 비밀번호와 비밀번호확인이 일치하지 않습니다.
                public const int VERIFY_TEXT_NEW_PASSWORD_LENGTH_NOT_VALID = 111703007; // 새로운 비밀번호는 8자 이상 입력해 주세요
                /// <summary>
                /// Placeholder texts take consecutive ordinals 001–003 in group 1118.
                /// </summary>
                public const int EXAMPLE_TEXT_EMAIL = 111803001;                                            // 이메일 입력란 메세지
                public const int EXAMPLE_TEXT_PASSWORD = 111803002;                                         // 비밀번호 입력란 메세지

                public const int EXAMPLE_TEXT_NICKNAME = 111803003;                                         // 닉네임 입력란 메세지
                
                ///////////////// 정식 회원 탈퇴 팝업 ////////////////
                
                public const int LEAVE_REGUALR_POP_ICON = 111901001; // 정식회원 탈퇴 팝업 - 아이콘
                /// <summary>
                /// Group 1119 holds six kind-03 texts, ordinals 001–006, and two buttons.
                /// </summary>
                public const int LEAVE_REGUALR_POP_TITLE = 111902001; // 정식회원 탈퇴 팝업 - 타이틀
                public const int LEAVE_REGUALR_POP_WARNING_FULL = 111903001; // 정식회원 탈퇴 팝업 - 모든 입력칸을 입력하지 않았을 경우
                public const int LEAVE_REGUALR_POP_WARNING_INPUT = 111903002; // 정식회원 탈퇴 팝업 - 입력값이 올바르지 않을 경우
                public const int LEAVE_REGUALR_POP_TEXT_EMAIL_HEADER = 111903003; // 정식회원 탈퇴 팝업 - 이메일 입력
                public const int LEAVE_REGUALR_POP_TEXT_PASSWORD_HEADER = 111903004; // 정식회원 탈퇴 팝업 - 비밀번호 입력
                public const int LEAVE_REGUALR_POP_TEXT_PASSWORD_RE_HEADER = 111903005; // 정식회원 탈퇴 팝업 - 비밀번호 확인
                public const int LEAVE_REGUALR_POP_TEXT_PASSWORD_EXAMPLE = 111903006; // 정식회원 탈퇴 팝업 - 비밀번호 (예)
                public const int LEAVE_REGUALR_POP_BTN1 = 111904001; // 정식회원 탈퇴 팝업 - 버튼1
                public const int LEAVE_REGUALR_POP_BTN2 = 111904002; // 정식회원 탈퇴 팝업 - 버튼2
                
                ///////////////// 정식 회원 탈퇴 완료 팝업 ////////////////
                
                public const int LEAVE_REGUALR_COMPLETE_POP_ICON = 112001001; // 정식회원 탈퇴 완료 팝업 - 아이콘
                /// <summary>
                /// Group 1120 uses one id per kind.
                /// </summary>
                public const int LEAVE_REGUALR_COMPLETE_POP_TITLE = 112002001; // 정식회원 탈퇴 완료 팝업 - 타이틀
                public const int LEAVE_REGUALR_COMPLETE_POP_MSG = 112003001; // 정식회원 탈퇴 완료 팝업 - 메시지
                public const int LEAVE_REGUALR_COMPLETE_POP_BTN1 = 112004001; // 정식회원 탈퇴 완료 팝업 - 버튼1
                
                ///////////////// 정식 회원 탈퇴 실패 팝업 ////////////////
                
                public const int LEAVE_REGUALR_FAILURE_POP_ICON = 112101001; // 정식회원 탈퇴 실패 팝업 - 아이콘
                /// <summary>
                /// Group 1121 uses one id per kind.
                /// </summary>
                public const int LEAVE_REGUALR_FAILURE_POP_TITLE = 112102001; // 정식회원 탈퇴 실패 팝업 - 타이틀
                public const int LEAVE_REGUALR_FAILURE_POP_MSG = 112103001; // 정식회원 탈퇴 실패 팝업 - 메시지
                public const int LEAVE_REGUALR_FAILURE_POP_BTN1 = 112104001; // 정식회원 탈퇴 실패 팝업 - 버튼1
                
                ///////////////// 게스트 계정 탈퇴 팝업 ////////////////
                
                public const int LEAVE_GUEST_POP_ICON = 112201001; // 게스트 계정 탈퇴 팝업 - 아이콘
                /// <summary>
                /// Group 1122 has two kind-03 texts and two buttons.
                /// </summary>
                public const int LEAVE_GUEST_POP_TITLE = 112202001; // 게스트 계정 탈퇴 팝업 - 타이틀
                public const int LEAVE_GUEST_POP_WARNING_INPUT = 112203001; // 게스트 계정 탈퇴 팝업 - 입력값이 올바르지 않을 경우
                public const int LEAVE_GUEST_POP_TEXT_NICKEXAMPLE = 112203002; // 게스트 계정 탈퇴 팝업 - 입력값이 올바르지 않을 경우
                public const int LEAVE_GUEST_POP_BTN1 = 112204001; // 게스트 계정 탈퇴 팝업 - 버튼1
                public const int LEAVE_GUEST_POP_BTN2 = 112204002; // 게스트 계정 탈퇴 팝업 - 버튼2
                
                ///////////////// 게스트 계정 탈퇴 실패 팝업 ////////////////
                
                public const int FAILED_DELETE_NICK_ACCOUNT_POP_ICON = 112301001; // 게스트 계정 탈퇴 실패 팝업 - 아이콘
                /// <summary>
                /// Group 1123 uses one id per kind.
                /// </summary>
                public const int FAILED_DELETE_NICK_ACCOUNT_POP_TITLE = 112302001; // 게스트 계정 탈퇴 실패 팝업 - 타이틀
                public const int FAILED_DELETE_NICK_ACCOUNT_POP_MSG = 112303001; // 게스트 계정 탈퇴 실패 팝업 - 메시지
                public const int FAILED_DELETE_NICK_ACCOUNT_POP_BTN1 = 112304001; // 게스트 계정 탈퇴 실패 팝업 - 버튼1

                ///////////////// 닉네임 입력란이 올바르지 않은 경우 ////////////////
                public const int VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID = 113303001; // 닉네임 입력창이 올바르지 않은 경우
                /// <summary>
                /// Both nickname checks use group 1133, apart from the 112x run around them.
                /// </summary>
                public const int VERIFY_TEXT_NICKNAME_NOT_VALID = 113303002; // 닉네임 입력창 입력가능한 문자가 아닌 경우

                ///////////////// 회원가입시 - 서버에 저장된 이메일 찾았을 때 팝업 ////////////////
                public const int SIGN_UP_POP_DUPLICATE_ICON = 112401001; // 회원가입 - 서버에 저장된 이메일 찾았을 때 팝업 - 아이콘
                /// <summary>
                /// Group 1124 uses one id per kind.
                /// </summary>
                public const int SIGN_UP_POP_DUPLICATE_TITLE = 112402001; // 회원가입 - 서버에 저장된 이메일 찾았을 때 팝업 - 타이틀
                public const int SIGN_UP_POP_DUPLICATE_MSG = 112403001; // 회원가입 - 서버에 저장된 이메일 찾았을 때 팝업 - 메시지
                public const int SIGN_UP_POP_DUPLICATE_BTN1 = 112404001; // 회원가입 - 서버에 저장된 이메일 찾았을 때 팝업 - 버튼1
                
                ///////////////// 카드 개봉 팝업 플랫폼 호환성상 수기 추가작업 필요 ////////////////
                
                public const int OPEN_CARD_POP_ICON = 120101001; // 카드 개봉 팝업 - 아이콘
                /// <summary>
                /// Group 1201 has three buttons, ordinals 001–003.
                /// </summary>
                public const int OPEN_CARD_POP_TITLE = 120102001; // 카드 개봉 팝업 - 타이틀
                public const int OPEN_CARD_POP_TEXT_TOUCHPACK = 120103001; // 카드 개봉 팝업 - 마켓에서 구매 가능 메시지
                public const int OPEN_CARD_POP_BTN1 = 120104001; // 카드 개봉 팝업 - 버튼1
                public const int OPEN_CARD_POP_BTN2 = 120104002; // 카드 개봉 팝업 - 버튼2
                public const int OPEN_CARD_POP_BTN3 = 120104003; // 카드 개봉 팝업 - 버튼3
                
                ///////////////// 카드 강화 팝업 ////////////////
                
                public const int CARD_INTENSIFY_POP_ICON = 120201001; // 카드 강화 팝업 - 아이콘
                /// <summary>
                /// The three titles take ordinals 001–003 in the order powerup, upgrade, ratingup.
                /// The buttons run 001–005.
                /// </summary>
                public const int CARD_INTENSIFY_POP_TITLE_POWERUP = 120202001; // 카드 강화 팝업 - 타이틀
                public const int CARD_INTENSIFY_POP_TITLE_UPGRADE = 120202002; // 카드 강화 팝업 - 타이틀
                public const int CARD_INTENSIFY_POP_TITLE_RATINGUP = 120202003; // 카드 강화 팝업 - 타이틀
                public const int CARD_INTENSIFY_POP_BTN1 = 120204001; // 카드 강화 팝업 - 버튼1
                public const int CARD_INTENSIFY_POP_BTN2 = 120204002; // 카드 강화 팝업 - 버튼2
                public const int CARD_INTENSIFY_POP_BTN_NEXT = 120204003; // 카드 강화 팝업 - 확인 버튼
                public const int CARD_INTENSIFY_POP_BTN_POWERUP = 120204004; // 카드 강화 팝업 - 파워업 버튼
                public const int CARD_INTENSIFY_POP_BTN_UPGRADE = 120204005; // 카드 강화 팝업 - 업그레이드 버튼
                
                /////////////// 예 아니오 게임종료 팝업//////////////

                public const int EXIT_POP_ICON = 120301001; // 꿈 퀘스트 중 백키 클릭 시 게임종료 여부 팝업 - 아이콘
                /// <summary>
                /// Group 1203 has two buttons.
                /// </summary>
                public const int EXIT_POP_TITLE = 120302001; // 꿈 퀘스트 중 백키 클릭 시 게임종료 여부 팝업 - 타이틀
                public const int EXIT_POP_MSG = 120303001; // 꿈 퀘스트 중 백키 클릭 시 게임종료 여부 팝업 - 메시지
                public const int EXIT_POP_BTN1 = 120304001; // 꿈 퀘스트 중 백키 클릭 시 게임종료 여부 팝업 - 버튼1
                public const int EXIT_POP_BTN2 = 120304002; // 꿈 퀘스트 중 백키 클릭 시 게임종료 여부 팝업 - 버튼2

                //////////////// 스타리그 참가비 지급 팝업 /////////////////

                public const int LEAGUE_TAKE_HEADPHONE_POP_ICON = 120401001; // 스타리그 참가비 지급 팝업 - 아이콘
                /// <summary>
                /// This popup uses group 1204 and is separate from LEAGUE_GIVE_HEADPHONE_POP_* in
                /// group 370, even though both carry the same section header.
                /// </summary>
                public const int LEAGUE_TAKE_HEADPHONE_POP_TITLE = 120402001; // 스타리그 참가비 지급 팝업 - 타이틀
                public const int LEAGUE_TAKE_HEADPHONE_POP_MSG = 120403001; // 스타리그 참가비 지급 팝업 - 내용
                public const int LEAGUE_TAKE_HEADPHONE_POP_BTN1 = 120404001; // 스타리그 참가비 지급 팝업 - 버튼1

                ///////////////// 중복 로그인 팝업 ////////////////

                public const int DUPLICATE_LOGIN_POP_ICON = 120601001; // 중복 로그인 팝업 - 아이콘
                /// <summary>
                /// Group 1206 uses one id per kind.
                /// </summary>
                public const int DUPLICATE_LOGIN_POP_TITLE = 120602001; // 중복 로그인 팝업 - 타이틀
                public const int DUPLICATE_LOGIN_POP_MSG = 120603001; // 중복 로그인 팝업 - 내용
                public const int DUPLICATE_LOGIN_POP_BTN1 = 120604001; // 중복 로그인 팝업 - 버튼1

                ///////////////// 음악 설치 확인 팝업 ////////////////

                public const int INSTALL_MUSIC_POP_ICON = 120701001; // 팝업 서버 계정 저장폼스 - 아이콘
                public const int INSTALL_MUSIC_POP_TITLE = 120702001; // 팝업 서버 계정 저장폼스 - 타이틀
                public const int INSTALL_MUSIC_POP_BTN1 = 120804001; // 서버 계정 저장폼스 팝업 - 버튼1
                public const int INSTALL_MUSIC_POP_BTN2 = 120704001; // 서버 계정 저장폼스 팝업 - 버튼2

                ///////////////// 음악 설치 성공 팝업 ////////////////

                public const int SUCCEED_INSTALL_POP_ICON = 120801001; // 음악 설치 성공 팝업 - 아이콘
                /// <summary>
                /// Group 1208 defines icon and title only.
                /// </summary>
                public const int SUCCEED_INSTALL_POP_TITLE = 120802001; // 음악 설치 성공 팝업 - 타이틀

                ///////////////// 음악 설치 실패 팝업 ////////////////
                
                public const int FAILED_INSTALL_POP_ICON = 120901001; // 음악 설치 실패 팝업 - 아이콘
                /// <summary>
                /// Group 1209 has two buttons.
                /// </summary>
                public const int FAILED_INSTALL_POP_TITLE = 120902001; // 음악 설치 실패 팝업 - 타이틀
                public const int FAILED_INSTALL_POP_MSG = 120903001; // 음악 설치 실패 팝업 - 설치 실패 안내
                public const int FAILED_INSTALL_POP_BTN1 = 120904001; // 음악 설치 실패 팝업 - 버튼1
                public const int FAILED_INSTALL_POP_BTN2 = 120904002; // 음악 설치 실패 팝업 - 버튼2
                
                
                /////////////// 스타리그 보상 팝업/////////////

                public const int LEAGUE_REWARD_POP_ICON = 121201001; // 스타리그 보상 팝업 - 아이콘
                /// <summary>
                /// Group 1212 uses sub-digits 0, 1 and 3 for three popups. For example, 121201001,
                /// 121211001 and 121231001 are their icons.
                /// </summary>
                public const int LEAGUE_REWARD_POP_TITLE = 121202001; // 스타리그 보상 팝업 - 타이틀
                public const int LEAGUE_REWARD_POP_BTN1 = 121204001; // 스타리그 보상 팝업 - 버튼1
                
                /////////////// 스타리그 보상 팝업 - 보상지급시간 아닐때/////////////

                public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_ICON = 121211001; // 스타리그 보상 팝업 - 아이콘
                /// <summary>
                /// Sub-digit 1 of group 1212 holds the not-yet-time popup.
                /// </summary>
                public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_TITLE = 121212001; // 스타리그 보상 팝업 - 타이틀
                public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_MSG = 121213001; // 스타리그 보상 팝업 - 보상지급시간 아닐때 메시지
                public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_BTN1 = 121214001; // 스타리그 보상 팝업 - 버튼1

                /////////////// 스타리그 보상 팝업 - 지급할 보상이 없을때/////////////

                public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_ICON = 121231001; // 스타리그 보상 팝업 - 아이콘
                /// <summary>
                /// Sub-digit 3 of group 1212 holds the no-reward popup.
                /// </summary>
                public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_TITLE = 121232001; // 스타리그 보상 팝업 - 타이틀
                public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_MSG = 121233001; // 스타리그 보상 팝업 - 지급할 보상이 없을때 메시지
                public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_BTN1 = 121234001; // 스타리그 보상 팝업 - 버튼1

                
                ///////////////// 네트워크 실패 팝업 ////////////////
                
                public const int NET_FAILED_POP_ICON = 121801001; // 네트워크 실패 팝업 - 아이콘
                public const int NET_FAILED_POP_TITLE = 121802001; // 네트워크 실패 팝업 - 타이틀
                public const int NET_FAILED_POP_MSG = 121303001; // 네트워크 실패 팝업 - 메시지
                public const int NET_FAILED_POP_MSG2 = 121303002; // 네트워크 실패 팝업 - 메시지2
                public const int NET_FAILED_POP_BTN1 = 121304001; // 네트워크 실패 팝업 - 버튼1
                public const int NET_FAILED_POP_BTN2 = 121304002; // 네트워크 실패 팝업 - 버튼2
                public const int NET_FAILED_POP_BTN3 = 121304003; // 네트워크 실패 팝업 - 버튼3
                public const int NET_FAILED_POP_BTN4 = 121304004; // 네트워크 실패 팝업 - 버튼4
                
                ///////////////// 네트워크 업데이트 완료 팝업 ////////////////
                
                public const int NET_ASSET_UPDATE_POP_ICON = 121501001; // 네트워크 업데이트 완료 팝업 - 아이콘
                /// <summary>
                /// Group 1215 uses one id per kind.
                /// </summary>
                public const int NET_ASSET_UPDATE_POP_TITLE = 121502001; // 네트워크 업데이트 완료 팝업 - 타이틀
                public const int NET_ASSET_UPDATE_POP_MSG = 121503001; // 네트워크 업데이트 완료 팝업 - 메시지
                public const int NET_ASSET_UPDATE_POP_BTN1 = 121504001; // 네트워크 업데이트 완료 팝업 - 버튼1

                ///////////////// 네트워크 다운로드 시 데이터 사용 팝업 ////////////////
                
                public const int NET_DOWNLOAD_DATA_WARNING_POP_ICON = 121601001; // 네트워크 다운로드 데이터 경고 팝업 - 아이콘
                /// <summary>
                /// Group 1216 has three buttons, ordinals 001–003.
                /// </summary>
                public const int NET_DOWNLOAD_DATA_WARNING_POP_TITLE = 121602001; // 네트워크 다운로드 데이터 경고 팝업 - 타이틀
                public const int NET_DOWNLOAD_DATA_WARNING_POP_MSG = 121603001; // 네트워크 다운로드 데이터 경고 팝업 - 메시지
                public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN1 = 121604001; // 네트워크 다운로드 데이터 경고 팝업 - 버튼1
                public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN2 = 121604002; // 네트워크 다운로드 데이터 경고 팝업 - 버튼2
                public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN3 = 121604003; // 네트워크 다운로드 데이터 경고 팝업 - 버튼3
                
                ///////////////// 네트워크 다운로드 실패 팝업 ////////////////
                
                public const int NET_DOWNLOAD_FAILED_POP_ICON = 121701001; // 네트워크 다운로드 실패 팝업 - 아이콘
                /// <summary>
                /// Group 1217 uses one id per kind.
                /// </summary>
                public const int NET_DOWNLOAD_FAILED_POP_TITLE = 121702001; // 네트워크 다운로드 실패 팝업 - 타이틀
                public const int NET_DOWNLOAD_FAILED_POP_MSG = 121703001; // 네트워크 다운로드 실패 팝업 - 메시지
                public const int NET_DOWNLOAD_FAILED_POP_BTN1 = 121704001; // 네트워크 다운로드 실패 팝업 - 버튼1
                
                ///////////////// 네트워크 실패 저장이 부족합니다. ////////////////
                
                public const int NET_FAILED_STORAGE_POP_ICON = 121901001; // 네트워크 저장부족 팝업 - 아이콘
                /// <summary>
                /// Group 1219 uses one id per kind.
                /// </summary>
                public const int NET_FAILED_STORAGE_POP_TITLE = 121902001; // 네트워크 저장부속 팝업 - 타이틀
                public const int NET_FAILED_STORAGE_POP_MSG = 121903001; // 네트워크 저장부족 팝업 - 메시지
                public const int NET_FAILED_STORAGE_POP_BTN1 = 121904001; // 네트워크 저장부속 팝업 - 버튼1
                
                ///////////////// 미연결 후 인벤토리 진입 ////////////////
                
                public const int NET_NOT_CONNECT_POP_ICON = 122001001;
                /// <summary>
                /// Group 1220 has two buttons, 122004001 and 122004002.
                /// </summary>
                public const int NET_NOT_CONNECT_POP_TITLE = 122002001;
                public const int NET_NOT_CONNECT_POP_MSG = 122003001;
                public const int NET_NOT_CONNECT_POP_BTN1 = 122004001;
                public const int NET_NOT_CONNECT_POP_BTN2 = 122004002;
                
                ///////////////// 서버 점검 팝업 개발 계속 활용 ////////////////
                
                public const int NET_SERVER_MAINTENANCE_POP_ICON = 122101001; // 서버 점검 팝업 - 아이콘
                /// <summary>
                /// Group 1221 uses one id per kind.
                /// </summary>
                public const int NET_SERVER_MAINTENANCE_POP_TITLE = 122102001; // 서버 점검 팝업 - 타이틀
                public const int NET_SERVER_MAINTENANCE_POP_MSG = 122103001; // 서버 점검 팝업 - 메시지
                public const int NET_SERVER_MAINTENANCE_POP_BTN1 = 122104001; // 서버 점검 팝업 - 버튼1
                
                ///////////////// 서버 업데이트 팝업 개발 계속 활용 ( 강제 업데이트 ) ////////////////
                
                public const int NET_SERVER_UPDATE_POP_ICON = 123101001; // 서버 점검 팝업 - 아이콘
                /// <summary>
                /// Group 1231 uses the same four-kind layout as group 1221.
                /// </summary>
                public const int NET_SERVER_UPDATE_POP_TITLE = 123102001; // 서버 점검 팝업 - 타이틀
                public const int NET_SERVER_UPDATE_POP_MSG = 123103001; // 서버 점검 팝업 - 메시지
                public const int NET_SERVER_UPDATE_POP_BTN1 = 123104001; // 서버 점검 팝업 - 버튼1
                
                ///////////////// IAP - 지원 불가 ////////////////
                
                public const int FAILED_IAP_NOTIMPL_ICON = 123301001; // 상점 구매 IAP실패 팝업 - 아이콘
                /// <summary>
                /// Group 1233 uses one id per kind.
                /// </summary>
                public const int FAILED_IAP_NOTIMPL_TITLE = 123302001; // 상점 구매 IAP실패 팝업 - 타이틀
                public const int FAILED_IAP_NOTIMPL_MSG = 123303001; // 상점 구매 IAP실패 팝업 - 메시지
                public const int FAILED_IAP_NOTIMPL_BTN1 = 123304001; // 상점 구매 IAP실패 팝업 - 버튼1
                
                ///////////////// IAP - 아직 지원되지 않는 버전 ////////////////
                
                public const int FAILED_IAP_APINOTIMPL_ICON = 123401001; // API 지원 불가 팝업 - 아이콘
                /// <summary>
                /// Group 1234 uses one id per kind.
                /// </summary>
                public const int FAILED_IAP_APINOTIMPL_TITLE = 123402001; // API 지원 불가 팝업 - 타이틀
                public const int FAILED_IAP_APINOTIMPL_MSG = 123403001; // API 지원 불가 팝업 - 메시지
                public const int FAILED_IAP_APINOTIMPL_BTN1 = 123404001; // API 지원 불가 팝업 - 버튼1
                
                ///////////////// 복구되지 않은 구매 정보 존재 예외 팝업 ////////////////
                
                public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_ICON = 123501001; // 복구되지 않은 구매 정보 - 아이콘
                /// <summary>
                /// Group 1235 has two buttons, ordinals 001 and 002.
                /// </summary>
                public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_TITLE = 123502001; // 복구되지 않은 구매 정보 - 타이틀
                public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_MSG = 123503001; // 복구되지 않은 구매 정보 - 메시지
                public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_BTN1 = 123504001; // 복구되지 않은 구매 정보 - 버튼1
                public const int FAILED_IAP_RECOVERY_INCOMPLETE_PURCHASE_EXCEPT_BTN2 = 123504002; // 복구되지 않은 구매 정보 - 버튼1

                ///////////////// 닉네임 변경 실패 ////////////////
                public const int FAILED_NICKNAME_POP_ICON = 124201001; // 닉네임 변경 실패 - 아이콘
                /// <summary>
                /// The first message uses 110313001 in group 1103. The other two use group 1242.
                /// </summary>
                public const int FAILED_NICKNAME_POP_TITLE = 124202001; // 닉네임 변경 실패 - 타이틀
                public const int FAILED_NICKNAME_POP_MSG_FAILED = 110313001;
                /// <summary>
                /// This message and the next share kind 03 and differ by ordinal, 001 and 002.
                /// </summary>
                public const int FAILED_NICKNAME_POP_MSG_BAD = 124203001; // 닉네임 변경 실패 - 메시지(10자)
                public const int FAILED_NICKNAME_POP_MSG_EXISTS = 124203002; // 닉네임 변경 실패 - 메시지(중복)
                public const int FAILED_NICKNAME_POP_BTN1 = 124204001; // 닉네임 변경 실패 - 버튼1

                ///////////////// 다시 시작 ////////////////
                
                public const int NET_RESTART_POP_ICON = 124301001; // 특수상황에서만 사용되며 재시작되기 직전에 나옴 ( 특이케이스 : 계정 확인 API 갱신 필요 ) ////////////////
                /// <summary>
                /// Group 1243 uses one id per kind.
                /// </summary>
                public const int NET_RESTART_POP_TITLE = 124302001;
                public const int NET_RESTART_POP_MSG1 = 124303001;
                public const int NET_RESTART_POP_BTN1 = 124304001;
                
                /// <summary>
                /// The second message uses group 1244, not 1243.
                /// </summary>
                public const int NET_RESTART_POP_MSG2 = 124403001;
                
                ///////////////// 데이터 형식 불일치 오류 ////////////////
                
                public const int FAILED_GETDATA_POP_ICON = 126101001; // 아이콘
                /// <summary>
                /// Group 1261 uses sub-digit 0 here and sub-digit 2 for the session-expired popup
                /// below.
                /// </summary>
                public const int FAILED_GETDATA_POP_TITLE = 126102001; // 타이틀
                public const int FAILED_GETDATA_POP_MSG = 126103001; // 메시지
                public const int FAILED_GETDATA_POP_BTN1 = 126104001; // 버튼1

                ///////////////// 로그인 세션이 만료되었습니다. ////////////////

                public const int LOGIN_SESSION_EXPIRED_POP_ICON = 126121001; // 로그인 세션 만료 - 아이콘
                /// <summary>
                /// Sub-digit 2 of group 1261 gives 126121001 to 126124001.
                /// </summary>
                public const int LOGIN_SESSION_EXPIRED_POP_TITLE = 126122001; // 로그인 세션 만료 - 타이틀
                public const int LOGIN_SESSION_EXPIRED_POP_MSG1 = 126123001; // 로그인 세션 만료 - 메시지1
                public const int LOGIN_SESSION_EXPIRED_POP_BTN1 = 126124001; // 로그인 세션 만료 - 버튼1
                
                ///////////////// 업데이트 공지 팝업 ////////////////
                
                public const int UPDATE_NOTICE_POP_ICON = 127101001; // 업데이트 공지 팝업 - 아이콘
                /// <summary>
                /// Group 1271 defines icon and title only.
                /// </summary>
                public const int UPDATE_NOTICE_POP_TITLE = 127102001; // 업데이트 공지 팝업 - 타이틀
                
                ///////////////// 스페셜 상품 팝업 /////////////

                public const int SPECIAL_STORE_POP_ICON = 127211001; // 스페셜 상품 팝업 - 아이콘
                /// <summary>
                /// The special-store popup uses sub-digit 1 of group 1272. The warning popup below
                /// uses sub-digit 2.
                /// </summary>
                public const int SPECIAL_STORE_POP_BTN1 = 127214001; // 스페셜 상품 팝업 - 버튼

                ///////////////// 주의점 팝업 /////////////
                public const int SPECIAL_STORE_WARNING_POP_ICON = 127221001; // 주의점 팝업 - 아이콘
                /// <summary>
                /// Sub-digit 2 of group 1272 holds two messages and two buttons, each pair with
                /// ordinals 001 and 002.
                /// </summary>
                public const int SPECIAL_STORE_WARNING_POP_TITLE = 127222001; // 주의점 팝업 - 타이틀
                public const int SPECIAL_STORE_WARNING_POP_MSG1 = 127223001; // 주의점 팝업 - 메시지 1
                public const int SPECIAL_STORE_WARNING_POP_MSG2 = 127223002; // 주의점 팝업 - 메시지 2
                public const int SPECIAL_STORE_WARNING_POP_BTN1 = 127224001; // 주의점 팝업 - 버튼1
                public const int SPECIAL_STORE_WARNING_POP_BTN2 = 127224002; // 주의점 팝업 - 버튼2

                ///////////////// 스타뮤직 이벤트 재시작 카운트다운 ////////////////
                public const int NAME_EVENT_RESTART_POP_ICON = 142101001; // 아이콘
                /// <summary>
                /// Group 1421 uses one id per kind.
                /// </summary>
                public const int NAME_EVENT_RESTART_POP_TITLE = 142102001; // 타이틀
                public const int NAME_EVENT_RESTART_POP_MSG = 142103001; // 메시지
                public const int NAME_EVENT_RESTART_POP_BTN1 = 142104001; // 버튼1
                
                ///////////////// 상점 서비스 중 & 서비스 하지 않음 ////////////////
                
                public const int STORE_TO_BE_CONTINUE_POP_ICON = 150001001; // 서비스 중 - 아이콘
                /// <summary>
                /// Group 1500 uses one id per kind.
                /// </summary>
                public const int STORE_TO_BE_CONTINUE_POP_TITLE = 150002001; // 서비스 중 - 타이틀
                public const int STORE_TO_BE_CONTINUE_POP_MSG = 150003001; // 서비스 중 - 메시지
                public const int STORE_TO_BE_CONTINUE_POP_BTN1 = 150004001; // 서비스 중 - 버튼1
                
                ///////////////// 로딩 화면 팁 ////////////////
                
                public const int LOADING_TIP_TEXT1 = 170103001; // 로딩 화면 - 팁185
                /// <summary>
                /// The star-league tip uses group 1711 with ordinal 017, apart from the plain tip
                /// in group 1701.
                /// </summary>
                public const int LOADING_TIP_STAR_TEXT1 = 171103017; // 로딩 화면 - 팁 185(스타리그 곡일 경우)
                
                ///////////////// 카드북 준비 중 팝업 ////////////////
                
                public const int CARD_BOOK_COMING_SOON_POP_ICON = 180201001; // 카드북 준비 중 팝업 - 아이콘
                /// <summary>
                /// Group 1802 uses one id per kind.
                /// </summary>
                public const int CARD_BOOK_COMING_SOON_POP_TITLE = 180202001; // 카드북 준비 중 팝업 - 타이틀
                public const int CARD_BOOK_COMING_SOON_POP_MSG = 180203001; // 카드북 준비 중 팝업 - 메시지
                public const int CARD_BOOK_COMING_SOON_POP_BTN1 = 180204001; // 카드북 준비 중 팝업 - 버튼1
                
                ///////////////// 카드북 레벨 UP 팝업 ////////////////
                
                public const int CARD_BOOK_LEVEL_UP_POP_ICON = 180301001; // 카드북 레벨 UP 팝업 - 아이콘
                /// <summary>
                /// Group 1803 uses one id per kind.
                /// </summary>
                public const int CARD_BOOK_LEVEL_UP_POP_TITLE = 180302001; // 카드북 레벨 UP 팝업 - 타이틀
                public const int CARD_BOOK_LEVEL_UP_POP_MSG = 180303001; // 카드북 레벨 UP 팝업 - 메시지
                public const int CARD_BOOK_LEVEL_UP_POP_BTN1 = 180304001; // 카드북 레벨 UP 팝업 - 버튼1
                ///////////////// 카드북 전체보기 좌측상단 카운팅 ////////////////
                
                public const int CARD_BOOK_ALL_POP_TEXT_COUNT = 180501001; // 전체보기 좌측 상단 4/10
                
                ///////////////// 카드북 현황 좌측 감정 헤더 ////////////////
                
                public const int CARD_BOOK_TEXT_STATUS_HEADER = 180601001; // 카드북 - 현황 - 헤더
                
                ///////////////// 카드북 그룹 빈상태 ////////////////
                
                public const int CARD_BOOK_TEXT_GROUP_EMPTY = 180701001; // 카드북 - 그룹 - 좌측 아무텍스트 없이 표시할 때
                ///////////////// 카드북 컬렉션 구간 헤더 ////////////////
                
                public const int CARD_BOOK_TEXT_COLLECTION_HEADER = 180801001; // 카드북 - 컬렉션 - 헤더
                /// <summary>
                /// In group 1808 the two ids differ in the kind field, 01 and 02, although both are
                /// text.
                /// </summary>
                public const int CARD_BOOK_TEXT_COLLECTION_COUNT = 180802001; // 카드북 - 컬렉션 - 컬렉션 카운팅
                ///////////////// 카드북 하단 버튼 ( 전체보기 / 보유카드 ) ////////////////

                public const int CARD_BOOK_BTN_ALL_CARD = 180904001; // 검색 카드 팝업 - 버튼1
                /// <summary>
                /// The two bottom buttons use different groups, 1809 and 1810.
                /// </summary>
                public const int CARD_BOOK_BTN_INVENTORY = 181001001; // 검색 카드 팝업 - 버튼2
                
                ///////////////// 카드북 하단 버튼 ( 전체보기 / 보유카드 ) ////////////////
                
                public const int CARD_BOOK_TEXT_OTHER_USER = 181101001; // 타유저 - 상단 텍스트
                
                ///////////////// 카드북 전체보기 팝업 ////////////////
                
                public const int CARD_BOOK_ALL_POP_ICON = 181301001; // 전체 카드 보러가기 - 아이콘
                /// <summary>
                /// Group 1813 defines icon and title only.
                /// </summary>
                public const int CARD_BOOK_ALL_POP_TITLE = 181302001; // 전체 카드 보러가기 - 타이틀
                
                ///////////////// 회원가입 약관 ////////////////
                
                public const int TERMS_TEXT = 200103004; // 약관 텍스트
                /// <summary>
                /// Terms ids run 004–007 and policy ids 008–011, so each policy id is its terms id
                /// plus 4. For example, 200103004 + 4 = 200103008. The largest value in this file
                /// is 200103011, well under the int maximum of 2147483647; a ten-digit id of
                /// 3000000000 or more won't compile as a const int.
                /// </summary>
                public const int TERMS_URL = 200103005; // 약관 URL
                public const int TERMS_SPRITE_AGREE = 200103006; // 약관 체크 이미지
                public const int TERMS_SPRITE_DISAGREE = 200103007; // 약관 체크해제 이미지
                
                public const int POLICY_TEXT = 200103008; // 정책 텍스트
                public const int POLICY_URL = 200103009; // 정책 URL
                public const int POLICY_SPRITE_AGREE = 200103010; // 정책 체크 이미지
                public const int POLICY_SPRITE_DISAGREE = 200103011; // 정책 체크해제 이미지
                ///////////////// 닉네임 한정 변경권 보상 내용 ////////////////
                public const int REWARD_NICKNAME_CHANGER_POP_MSG = 70603001;
                
                ///////////////// 출석 이벤트 - 인벤 확장 ////////////////
                public const int REWARD_INVEN_EXPAND_POP_MSG = 36013214;
                
                ///////////////// 스페셜 실패 팩통화 수량이 달라짐 ////////////////
                public const int STORE_POP_TEXT_FENMEVAN_EMPTY = 21700011;
                /// <summary>
                /// This message uses the 216 run, while the empty text above uses the 217 run.
                /// </summary>
                public const int STORE_BUY_FAILED_POP_MSG_FENMEVAN_COIN = 21600002;
}}
