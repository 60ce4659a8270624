/*
 * Holds one mailbox message with its type, status and text. provideItem and quantity are nullable,
 * so a message can come with no item.
 */
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.client.model.account
{
    /// <summary>
    /// 우편함 메시지
    /// </summary>
    public class Message
    {
        public long objectID;

        public MessageType type;

        public MessageStatus status { get; set; }

        public string sender;

        public string subject;

        public string description;

        public ItemCategory? provideItem;

        public int? quantity;

        public long expiredAt;
    }
}
