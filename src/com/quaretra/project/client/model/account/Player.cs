/*
 * Extends User with the logged-in account's language, channel, tutorial step and balances. Several
 * balances come in pairs with a free counterpart, such as diamond and freeDiamond, and each count
 * is a separate int. The headphone count sits next to lastHeadphoneCharge, a long like lastLogin.
 * The card inventory has both an expansion count and a maximum size.
 */
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 로그인한 유저의 계정 정보
    /// </summary>
    public class Player : User
    {
        public Language language { get; set; }

        public Channel channel { get; set; }

        public long lastLogin { get; set; }

        public TutorialStep tutorialStep { get; set; }

        public int nicknameChanger { get; set; }

        public int themeChanger { get; set; }

        public int headphone { get; set; }

        public int freeHeadphone { get; set; }

        public long lastHeadphoneCharge { get; set; }

        public int rhythmPoint { get; set; }

        public int freeRhythmPoint { get; set; }

        public int diamond { get; set; }

        public int freeDiamond { get; set; }

        public int fenmevanCoin { get; set; }

        public int freeFenmevanCoin { get; set; }

        public int cardInvenExpandCount { get; set; }

        public int maxCardInvenCount { get; set; }
    }
}
