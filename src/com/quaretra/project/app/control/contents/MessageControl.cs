/*
 * Holds the mailbox messages as static state built from the local message Storage, and wraps the
 * post box server calls. GetMessageList pulls notices first, then fetches the message list when
 * forced or when the refresh interval has passed. It then calls Open, which rebuilds Map, flags
 * newly arrived inventory-full messages, rebuilds the sorted DisplayList and sets IsNewMark by
 * comparing Map with the ids MessageListSaveForClient saved in player prefs. The attachment calls
 * share one second step that sends tracking and registers cards before reporting.
 */
using Ext.Unity3D.Cdn;
using Ext.Collection.AntiGC;
using Newtonsoft.Json;
using UnityEngine;

using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

using System;
using System.Collections.Generic;
using System.Xml;

namespace com.quaretra.project.app.control.contents
{
    public class MessageControl
    {
        #region Private Member
        private const string CLASSNAME = "MessageControl";
        #endregion

        public class Data
        {
            public Data(Message raw)
            {
                this.Raw = raw;

                // IsLocale is set when either the subject or the description carries the marker.
                // Substring drops the marker's length from the start, so "Locale@12" becomes "12";
                // text without the marker is kept as given.
                string nextLocaleString = "Locale@";
                this.IsLocale = false;
                int found = this.SubjectRaw.IndexOf(nextLocaleString);
                if (found != -1)
                {
                    this.IsLocale = true;
                    this.Subject = this.SubjectRaw.Substring(nextLocaleString.Length);
                }
                else
                {
                    this.Subject = this.SubjectRaw;
                }
                found = this.DescriptionRaw.IndexOf(nextLocaleString);
                if (found != -1)
                {
                    this.IsLocale = true;
                    this.Description = this.DescriptionRaw.Substring(nextLocaleString.Length);
                }
                else
                {
                    this.Description = this.DescriptionRaw;
                }
            }

            /// <summary>
            /// Most properties below read through to the wrapped message, and the Status setter
            /// writes into it.
            /// </summary>
            private Message Raw { get; set; }
            public long ObjectID { get { return Raw.objectID; } }
            public ItemCategory? ProvideItem { get { return Raw.provideItem; } }
            public int? Quantity { get { return Raw.quantity; } }
            public string Sender { get { return Raw.sender; } }
            public MessageType Type { get { return Raw.type; } }
            private string SubjectRaw { get { return Raw.subject; } }
            private string DescriptionRaw { get { return Raw.description; } }

            public string Subject { get; private set; }
            public string Description { get; private set; }

            public MessageStatus Status { get { return Raw.status; } set { Raw.status = value; } }

            public DateTime ExpiredTime { get { return Raw.expiredAt.MsToDateTime(); } }

            public bool IsExpired(DateTime now) { return this.ExpiredTime <= now; }

            /// <summary>
            /// A message with no sender counts as sent by the manager.
            /// </summary>
            public bool IsManagerSend { get { return this.Sender == null; } }

            /// <summary>
            /// Both checks compare the raw subject, marker included, against an exact string, so
            /// the stripped Subject plays no part here.
            /// </summary>
            public bool IsInvenFullMsg { get { return SubjectRaw == "Locale@1"; } }
            public bool IsGiftMsg { get { return SubjectRaw == "Locale@9"; } }

            /// <summary>
            /// A message has something to receive only when both the item category and the quantity
            /// are present.
            /// </summary>
            public bool IsReceipt { get { return ProvideItem.HasValue && Quantity.HasValue; } }

            /// <summary>
            /// True only for the listed card pack and card selection categories, and false when no
            /// item is attached.
            /// </summary>
            public bool IsCardProvideItem
            {
                get
                {
                    bool success = false;
                    if (ProvideItem.HasValue)
                    {
                        switch (ProvideItem.Value)
                        {
                            case ItemCategory.CARD_PACK_NORMAL:
                            case ItemCategory.CARD_PACK_PREMIUM:
                            case ItemCategory.CARD_PACK_SPECIAL:
                            case ItemCategory.CARD_PACK_MATERIAL:
                            case ItemCategory.SELECT_CARD:
                            case ItemCategory.SELECT_CARD_SELECTED:
                            case ItemCategory.CARD_PACK_EVENT:
                                success = true;
                                break;
                        }
                    }
                    return success;
                }
            }

            public bool IsLocale { get; set; }
        }
        /// <summary>
        /// Shape of a JSON description read by ConvertDescription; fields missing from the JSON
        /// stay null.
        /// </summary>
        public class DescriptionResponse
        {
            public string image;
            public string href;
            public string text;
        }
        /// <summary>
        /// Player prefs hold the ids last saved by MessageListSaveForClient: msg_count gives how
        /// many there are, and msg_0 to msg_{count-1} each hold one id as text.
        /// </summary>
        private static int MessageCount { get { return UserControl.Prefs.GetInt("msg_count", 0); } set { UserControl.Prefs.SetInt("msg_count", value); } }
        private static string GetMessageID(int index) { return UserControl.Prefs.GetString(string.Format("msg_{0}", index), null); }
        private static void SetMessageID(int index, long key) { UserControl.Prefs.SetString(string.Format("msg_{0}", index), key.ToString()); }
        private static void DeleteMessageID(int index) { UserControl.Prefs.DeleteKey(string.Format("msg_{0}", index)); }

        /// <summary>
        /// Minimum number of seconds of Unity game time between two automatic message list fetches.
        /// </summary>
        public static int RefreshTime = 300;
        /// <summary>
        /// Game time after which the next unforced fetch is allowed; it starts at 0 and is moved
        /// forward after each successful fetch.
        /// </summary>
        private static float MessageRefreshTime;

        public static bool IsOpened { get; private set; }
        /// <summary>
        /// The old Map is kept before Close clears it, so messages that were not there before can
        /// be found. isFullMessage is used only when there is no previous Map to compare against.
        /// </summary>
        public static void Open(bool isFullMessage)
        {
            Dictionary<long, Data> backup = Map;

            Close();

            IsOpened = true;

            IsNewInventoryFullMessage = false;
            Map = new Dictionary<long, Data>(16);
            // Dictionary.Add throws if two stored messages share an ObjectID.
            foreach (Message raw in Storage<long, Message>.Values)
            {
                Data msg = new Data(raw);
                Map.Add(msg.ObjectID, msg);
            }

            List<Data> new_msgs = null;
            // A message counts as new when its id is absent from the previous Map; the
            // inventory-full flag is raised if any new message is an inventory-full message.
            if (backup != null)
            {
                new_msgs = new List<Data>();
                foreach (KeyValuePair<long, Data> data in Map)
                {
                    if (!backup.ContainsKey(data.Key))
                    {
                        new_msgs.Add(data.Value);
                    }
                }
            }

            if (new_msgs != null)
            {
                foreach (Data msg in new_msgs)
                {
                    if (msg.IsInvenFullMsg)
                    {
                        IsNewInventoryFullMessage = true;
                        break;
                    }
                }
            }
            else
            {
                IsNewInventoryFullMessage = isFullMessage;
            }

            // DisplayList and IsNewMark are recomputed from the new Map on every Open.
            UpdateDisplayList();
            MessageListCompare();
        }
        /// <summary>
        /// Returns null when closed or when the id is unknown.
        /// </summary>
        public static Data Find(long id)
        {
            if (false == IsOpened) { return null; }

            Data ret = null;
            if (Map.TryGetValue(id, out ret)) { return ret; }
            return null;
        }
        /// <summary>
        /// Map and DisplayList become null, so HasReceipt and MessageListSaveForClient, which have
        /// no IsOpened check, need Open to have run.
        /// </summary>
        public static void Close()
        {
            if (false == IsOpened) { return; }
            IsOpened = false;

            Map = null;
            DisplayList = null;
        }

        public static Dictionary<long, Data> Map { get; private set; }
        public static FastArray<Data> DisplayList { get; private set; }

        public static bool IsNewMark { get; set; }
        public static bool IsNewInventoryFullMessage { get; set; }

        /// <summary>
        /// Rebuilds DisplayList from Map, leaving expired messages out, sorted by ObjectID in
        /// descending order; for example, ids 5, 9, 7 come out as 9, 7, 5.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (false == IsOpened) { return; }

            DateTime currentTime = TimeControl.CurrentTime;
            int count = Map.Count;
            DisplayList = new FastArray<Data>(count);
            foreach (Data msg in Map.Values)
            {
                bool expired = msg.IsExpired(currentTime);
                if (!expired)
                {
                    DisplayList.Add(msg);
                }
            }

            DisplayList.Sort((Data l, Data r) => { return l.ObjectID < r.ObjectID ? 1 : (l.ObjectID > r.ObjectID ? -1 : 0); });
        }
        /// <summary>
        /// Schedules the next automatic fetch RefreshTime seconds after the current game time.
        /// </summary>
        private static void ResetMessageRefreshTime()
        {
            MessageRefreshTime = Time.time + RefreshTime;
        }

        /// <summary>
        /// Checks expiry again against the current time, because DisplayList was filtered when it
        /// was built and messages may have expired since.
        /// </summary>
        public static bool HasReceipt()
        {
            DateTime currentTime = TimeControl.CurrentTime;
            for (int i = 0; i < DisplayList.Count; ++i)
            {
                Data _data = DisplayList[i];
                if (_data.IsExpired(currentTime)) { continue; }
                if (false == _data.IsReceipt) { continue; }
                return true;
            }
            return false;
        }

        /// <summary>
        /// IsNewMark becomes true when Map holds any id missing from the saved list; with nothing
        /// saved, any message at all sets it. Example: saved ids 3 and 4 with Map ids 3, 4 and 6
        /// gives true.
        /// </summary>
        public static void MessageListCompare()
        {
            IsNewMark = false;

            int count = MessageCount;
            if (0 < count)
            {
                List<long> before = new List<long>();
                for (int i = 0; i < count; ++i)
                {
                    // Relies on every slot below msg_count holding an id, as
                    // MessageListSaveForClient writes them; a missing slot returns null, which
                    // long.Parse rejects.
                    before.Add(long.Parse(GetMessageID(i)));
                }

                foreach(long id in Map.Keys)
                {
                    bool isContains = before.Contains(id);
                    if (!isContains)
                    {
                        IsNewMark = true;
                        break;
                    }
                }
            }
            else
            {
                if (0 < Map.Count) { IsNewMark = true; }
            }
        }
        /// <summary>
        /// Saves the current Map ids to prefs so the next MessageListCompare treats them as seen.
        /// Leftover slots are deleted: with 5 ids saved before and 3 now, msg_3 and msg_4 are
        /// removed and msg_count becomes 3.
        /// </summary>
        public static void MessageListSaveForClient()
        {
            int index = 0;
            foreach (long id in Map.Keys)
            {
                SetMessageID(index++, id);
            }
            int count = MessageCount;
            if (index < count)
            {
                for (; index < count; ++index)
                {
                    DeleteMessageID(index);
                }
            }
            MessageCount = index;
        }

        /// <summary>
        /// Tries the text as JSON, then as XML, and finally uses it as plain body text. Each out
        /// parameter starts at null and keeps whatever an earlier failed attempt had already set.
        /// </summary>
        public static void ConvertDescription(long objectID,
            string text,
            out WWWFile.DownloadPath imageDownloadPath,
            out Uri imageLink,
            out string bodyText)
        {
            imageDownloadPath = null;
            imageLink = null;
            bodyText = null;

            try
            {
                // Plain text or XML makes the JSON parse throw, which leads to the XML attempt; a
                // null result also ends up there through the exception raised on json.image.
                DescriptionResponse json = JsonConvert.DeserializeObject<DescriptionResponse>(text);

                if (!string.IsNullOrEmpty(json.image))
                {
                    imageDownloadPath = AssetPathControl.ToImagePath(
                        json.image,
                        AssetPathControl.PATH_FOLDER_IMAGE_MESSAGE, objectID.ToString(), null);
                }
                if (!string.IsNullOrEmpty(json.href))
                {
                    imageLink = new Uri(json.href);
                }

                bodyText = json.text;

                return;
            }
            catch (Exception e) 
            {
                UnityEngine.Debug.LogWarning(e.ToString());
            }

            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver the parser does not fetch external resources such as DTDs or
                // external entities.
                xml.XmlResolver = null;
                xml.LoadXml(text);
                XmlElement root = xml.DocumentElement;
                XmlNodeList xmlList = root.ChildNodes;
                // Only direct children of the root element are read; nodes other than img and text
                // are ignored.
                foreach (XmlNode node in xmlList)
                {
                    switch (node.Name)
                    {
                        case "img": // Attribute
                            for (int j = 0; j < node.Attributes.Count; ++j)
                            {
                                XmlAttribute attr = node.Attributes[j];
                                string val = attr.InnerText;
                                switch (attr.Name)
                                {
                                    case "src":
                                        imageDownloadPath = AssetPathControl.ToImagePath(
                                            val,
                                            AssetPathControl.PATH_FOLDER_IMAGE_MESSAGE, objectID.ToString(), null);
                                        break;
                                    case "href":
                                        imageLink = new Uri(val);
                                        break;
                                }
                            }
                            break;

                        case "text": // Inner Text
                            bodyText = node.InnerText;
                            break;
                    }
                }

                return;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning(e.ToString());
            }

            // Reached only when both parsers failed, so the raw text is shown as it is.
            bodyText = text;
        }

        public delegate void TakeAttachmentCallback(API_RESULT result, List<ProvideControl.Data> list);
        /// <summary>
        /// Claims one message's attachment. On success the items go through TakeAttachment_Step2,
        /// and the -7010 code reports ExceedInventory instead of Except.
        /// </summary>
        public static void TakeAttachment(bool isInvenFullMsg, long objectID, TakeAttachmentCallback callback)
        {
            PostBox.takeAttachment((Client.NetworkHandler handle, List<RecentProvide> list) =>
            {
                if (handle.isSucceed)
                {
                    List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
                    TakeAttachment_Step2(provideList, callback);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -7010: // 아이템 인벤토리 제한.
                            if (callback != null) { callback.Invoke(API_RESULT.ExceedInventory, null); }
                            break;
                        default:
                            if (callback != null) { callback.Invoke(API_RESULT.Except, null); }
                            break;
                    }
                }
            }, objectID);
        }
        /// <summary>
        /// Same flow as TakeAttachment, but claims every message's attachments in one call.
        /// </summary>
        public static void TakeAttachmentAll(TakeAttachmentCallback callback)
        {
            PostBox.takeAttachmentAll((Client.NetworkHandler handle, List<RecentProvide> list) =>
            {
                if (handle.isSucceed)
                {
                    List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
                    TakeAttachment_Step2(provideList, callback);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -7010: // 아이템 인벤토리 제한.
                            if (callback != null) { callback.Invoke(API_RESULT.ExceedInventory, null); }
                            break;
                        default:
                            if (callback != null) { callback.Invoke(API_RESULT.Except, null); }
                            break;
                    }
                }
            });
        }
        /// <summary>
        /// Claims the attached card choice for one message, sending the chosen card code; every
        /// failure reports Except.
        /// </summary>
        public static void TakeAttachedCard(long messageID, short cardCode, TakeAttachmentCallback callback)
        {
            PostBox.takeAttachmentSelectItem((Client.NetworkHandler handle, List<RecentProvide> list) =>
            {
                if (handle.isSucceed)
                {
                    List<ProvideControl.Data> provideList = ProvideControl.CreateList(list);
                    TakeAttachment_Step2(provideList, callback);
                }
                else
                {
                    switch (handle.code)
                    {
                        default:
                            if (callback != null) { callback.Invoke(API_RESULT.Except, null); }
                            break;
                    }
                }
            }, messageID, cardCode);
        }
        /// <summary>
        /// Sends the provide list to tracking, then registers the items in the card book. Both Ok
        /// and Invalid from registration count as success and pass the list on; any other result
        /// reports Except with no list.
        /// </summary>
        private static void TakeAttachment_Step2(List<ProvideControl.Data> provideList, TakeAttachmentCallback callback)
        {
            TrackingBusinessControl.SendProvideList(provideList, "normal", "message");
            CardBookControl.RegistWithProvideList(provideList, (API_RESULT result) =>
            {
                switch (result)
                {
                    case API_RESULT.Ok:
                    case API_RESULT.Invalid:
                        if (callback != null) { callback.Invoke(API_RESULT.Ok, provideList); }
                        break;
                    default:
                        if (callback != null) { callback.Invoke(API_RESULT.Except, null); }
                        break;
                }
            }, string.Empty, false);
        }

        /// <summary>
        /// Only the server is told; Map and DisplayList keep the message until the next Open.
        /// </summary>
        public static void Delete(long objectID, Action<API_RESULT> callback)
        {
            PostBox.delete((Client.NetworkHandler handle) =>
            {
                if (handle.isSucceed)
                {
                    if (callback != null) { callback.Invoke(API_RESULT.Ok); }
                }
                else
                {
                    int errCode = handle.code;

                    if (callback != null) { callback.Invoke(API_RESULT.Except); }
                }
            }, objectID);
        }

        /// <summary>
        /// Fetches only when forced or when game time has passed MessageRefreshTime; otherwise it
        /// reports Ok at once and leaves the current Map in place.
        /// </summary>
        private static void GetMessageList_Step_2(bool isForce, Action<API_RESULT> callback)
        {
            bool isRefresh = MessageRefreshTime < Time.time;
            if (isRefresh || isForce)
            {
                PostBox.getMessageList((Client.NetworkHandler handle) =>
                {
                    if (handle.isSucceed)
                    {
                        ResetMessageRefreshTime();

                        // Client.isNewMessage is passed to Open and then cleared, so it affects
                        // only this one rebuild.
                        Open(Client.isNewMessage);
                        Client.isNewMessage = false;

                        if (callback != null) { callback.Invoke(API_RESULT.Ok); }
                    }
                    else
                    {
                        int errCode = handle.code;

                        if (callback != null) { callback.Invoke(API_RESULT.Except); }
                    }
                });
            }
            else
            {
                if (callback != null) { callback.Invoke(API_RESULT.Ok); }
            }
        }

        /// <summary>
        /// Always pulls notice messages from the server first. The message list step runs only if
        /// that call succeeds, and a failure reports Except.
        /// </summary>
        public static void GetMessageList(bool isForce, Action<API_RESULT> callback)
        {
            PostBox.pullNoticeMessage((Client.NetworkHandler handle) =>
            {
                if (handle.isSucceed)
                {
                    GetMessageList_Step_2(isForce, callback);
                }
                else
                {
                    int errCode = handle.code;

                    if (callback != null) { callback.Invoke(API_RESULT.Except); }
                }
            });
        }
    }
}
