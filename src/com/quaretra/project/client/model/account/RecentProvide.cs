/*
 * Describes one item that was given: its category, its quantity, a tag, and a context kept as an
 * unparsed Newtonsoft JArray.
 */
using com.quaretra.project.client.model.type;
using Newtonsoft.Json.Linq;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 지급된 아이템 정보
    /// </summary>
    public class RecentProvide
    {
        public ItemCategory item;

        public int quantity;

        public string tag;

        public JArray context;
    }
}
