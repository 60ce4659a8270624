using System.Collections.Generic;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 지급된 아이템과 발동된 이벤트
    /// </summary>
    public class RecentProvideWithEvents
    {
        public List<RecentProvide> recentProvidedList;

        public short[] effectedEvent;
    }
}
