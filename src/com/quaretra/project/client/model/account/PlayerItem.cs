using System.Collections.Generic;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 유저 아이템 정보
    /// </summary>
    public class PlayerItem
    {
        public Dictionary<int, SelectCardCount> selectCard { get; set; }
    }
}
