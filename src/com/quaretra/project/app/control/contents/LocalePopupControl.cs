/*
 * Builds a popup lookup table by copying every LocalePopupData record out of its Storage linked
 * list into a dictionary of Data wrappers, keyed by the storage key. Each Data resolves its icon,
 * title, message and button codes to text through LocaleControl.GetString when a property is read,
 * so the text follows the language that is current at that moment. Find returns null before Open
 * has run and again after Close.
 */
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using System.Collections.Generic;

namespace com.quaretra.project.app.control.contents
{
    public class LocalePopupControl
    {
        private const string CLASSNAME = "PopupLocaleControl";

        public static bool IsOpened { get; private set; }

        public static Dictionary<int, Data> Map { get; private set; }
        
        public static void Open()
        {
            Close();

            IsOpened = true;

            // Capacity is preset to the storage count, so the dictionary does not grow while it is
            // filled.
            Map = new Dictionary<int, Data>(Storage<int, LocalePopupData>.Count);
            
            LinkedListNode<KeyValuePair<int, LocalePopupData>> next = Storage<int, LocalePopupData>.First;
            while (next != null)
            {
                var pair = next.Value; // current  
                // The loop moves next forward before using the pair; if a key appears twice,
                // Map.Add throws and the copy stops.
                next = next.Next;   // 다음 설정   

                Data newData = new Data(pair.Value);

                Map.Add(pair.Key, newData);
            }

        }

        /// <summary>
        /// The short code widens to the int key; the method returns null when closed or when no
        /// entry matches.
        /// </summary>
        public static Data Find(short code)
        {
            Data finded;
            if (IsOpened)
            {
                if (Map.TryGetValue(code, out finded))
                {
                    return finded;
                }
            }

            return null;
        }

        public static void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            IsOpened = false;

            Map = null;
        }

        public class Data
        {
            /// <summary>
            /// Only a reference to the record is held, and its fields are read again on each
            /// property access.
            /// </summary>
            LocalePopupData model;

            public Data(LocalePopupData model)
            {
                this.model = model;
            }
            
            public int Code
            {
                get
                {
                    return this.model.code32;
                }
            }

            public string Icon
            {
                get
                {
                    return LocaleControl.GetString(this.model.icon);
                }
            }

            public string Title
            {
                get
                {
                    return LocaleControl.GetString(this.model.title);
                }
            }

            /// <summary>
            /// A null or empty array, or an index past the end, gives an empty string: with two
            /// messages, index 2 returns an empty string.
            /// </summary>
            public string GetMessage(int index)
            {
                int[] messages = this.model.messages;
                if (messages == null || messages.Length <= 0)
                {
                    return string.Empty;
                }

                if (messages.Length <= index)
                {
                    return string.Empty;
                }

                return LocaleControl.GetString(messages[index]);
            }

            /// <summary>
            /// Same bounds rules as GetMessage, applied to the button label codes.
            /// </summary>
            public string GetButton(int index)
            {
                int[] buttons = this.model.buttons;
                if (buttons == null || buttons.Length <= 0)
                {
                    return string.Empty;
                }

                if (buttons.Length <= index)
                {
                    return string.Empty;
                }

                return LocaleControl.GetString(buttons[index]);
            }
        }
    }
}
