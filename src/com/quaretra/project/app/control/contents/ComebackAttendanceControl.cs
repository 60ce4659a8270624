/*
 * Loads comeback-attendance rows from Storage into a map of Data objects keyed by their Storage
 * key, rebuilt on each Open and cleared by Close. Each Data turns the row's seven reward slots
 * into a list of PackageItems. Find returns null when the map is closed or the code is missing.
 */
using System.Collections.Generic;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
    public class ComebackAttendanceControl
    {
        #region FIELD

        private const string CLASSNAME = "ComebackAttendanceControl";

        #endregion

        #region PROPERTY

        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        #endregion

        #region METHOD

        public static void Open()
        {
            Close();

            IsOpened = true;
            Map = new Dictionary<short, Data>(Storage<short, ComebackAttendanceData>.Count);
            Storage<short, ComebackAttendanceData>.LinkedListNode node;
            for (node = Storage<short, ComebackAttendanceData>.First; node != null; node = node.Next)
            {
                KeyValuePair<short, ComebackAttendanceData> pair = node.Value;
                Data data = new Data(pair.Value);
                // Dictionary.Add throws on a repeated key, which would stop Open partway with
                // IsOpened already true.
                Map.Add(pair.Key, data);
            }
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        public static Data Find(short code)
        {
            Data data;
            if (IsOpened && Map.TryGetValue(code, out data))
            {
                return data;
            }
            return null;
        }

        // Data.
        public class Data
        {
            private ComebackAttendanceData model;

            public Data(ComebackAttendanceData model)
            {
                this.model = model;
                // Slots are added in order 1 to 7, so list positions follow slot numbers only
                // while every earlier slot is valid.
                this.Item = new List<PackageItem>();
                AddItem(model.iconType1, model.icon1, model.quantity1, model.localeName1);
                AddItem(model.iconType2, model.icon2, model.quantity2, model.localeName2);
                AddItem(model.iconType3, model.icon3, model.quantity3, model.localeName3);
                AddItem(model.iconType4, model.icon4, model.quantity4, model.localeName4);
                AddItem(model.iconType5, model.icon5, model.quantity5, model.localeName5);
                AddItem(model.iconType6, model.icon6, model.quantity6, model.localeName6);
                AddItem(model.iconType7, model.icon7, model.quantity7, model.localeName7);
            }

            /// <summary>
            /// Holds between zero and seven items, one for each slot whose PackageItem reports
            /// IsValid.
            /// </summary>
            public List<PackageItem> Item { get; private set; }

            private void AddItem(short? iconType, short? icon, int? quantity, int localeName)
            {
                PackageItem item = new PackageItem(iconType, icon, quantity, localeName);
                // A slot that fails IsValid is dropped rather than stored as a placeholder, so
                // Item.Count can be below seven.
                if (item.IsValid)
                {
                    Item.Add(item);
                }
            }
        }

        #endregion
    }
}
