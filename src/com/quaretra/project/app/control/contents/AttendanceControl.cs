/*
 * Maps each day of the current month to its attendance reward. Open allocates Map and calls
 * Update. Update clears Map and refills it from the AttendanceData store with only the records
 * whose months equals TimeControl.CurrentTime.Month. Entries are keyed by the record's days value
 * rather than the store key, so Find takes a day number. Each Data collects up to five valid
 * reward items and picks a header. The header is a fixed gift-box icon code, the record's birthday
 * value or the first reward item, and its download path is then resolved.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.control.contents
{
    public class AttendanceControl
    {
        #region Const
        private const string CLASSNAME = "AttendanceControl";
        /// <summary>
        /// Header icon code used for GIFT_BOX records. It is a mutable static field rather than a
        /// const, so a change only affects Data built afterwards.
        /// </summary>
        public static short GiftBoxCode = 215;
        #endregion

        #region Property
        public static bool IsOpened
        {
            get;
            private set;
        }

        public static Dictionary<short, Data> Map
        {
            get;
            private set;
        }
        #endregion

        #region Operation
        public static void Open()
        {
            Close();
            IsOpened = true;

            Map = new Dictionary<short, Data>(Storage<short, AttendanceData>.Count);

            Update();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }

        public static Data Find(short day)
        {
            Data result;
            if (IsOpened && Map.TryGetValue(day, out result)) return result;
            else return null;
        }

        /// <summary>
        /// Requires Open to have run, because Map is null otherwise. Map.Add throws if two records
        /// of the same month share a days value.
        /// </summary>
        public static void Update()
        {
            DateTime current = TimeControl.CurrentTime;

            // Clearing first removes the days of a previously loaded month before the current
            // month's records are added.
            Map.Clear();

            LinkedListNode<KeyValuePair<short, AttendanceData>> node = Storage<short, AttendanceData>.First;
            while (node != null)
            {
                KeyValuePair<short, AttendanceData> pair = node.Value;
                node = node.Next;

                if (pair.Value.months == current.Month)
                {
                    Data element = new Data(pair.Value);
                    Map.Add(pair.Value.days, element);
                }
            }
        }
        #endregion

        #region Inner Class
        public class Data
        {
            #region Field
            private AttendanceData model;
            #endregion

            #region Constract
            public Data(AttendanceData model)
            {
                this.model = model;

                this.Item = new List<PackageItem>();

                // Invalid slots are skipped, so Item is compacted: if only slots 1 and 3 are
                // valid, Item holds two entries and slot 3 sits at index 1.
                this.AddItem(model.iconType1, model.icon1, model.quantity1);
                this.AddItem(model.iconType2, model.icon2, model.quantity2);
                this.AddItem(model.iconType3, model.icon3, model.quantity3);
                this.AddItem(model.iconType4, model.icon4, model.quantity4);
                this.AddItem(model.iconType5, model.icon5, model.quantity5);

                // Only SetHeader changes the quantity, so gift-box and birthday headers keep a
                // HeaderQuantity of 0.
                this.HeaderQuantity = 0;
                if (model.headerIconType.HasValue)
                {
                    this.HeaderIconType = (IconType)model.headerIconType.Value;
                    switch (this.HeaderIconType)
                    {
                        case IconType.GIFT_BOX:
                            this.HeaderIcon = GiftBoxCode;
                            break;
                        case IconType.BIRTH_DAY:
                            // When the record has no birthday value, HeaderIcon keeps its default
                            // of 0.
                            if (Birthday.HasValue)
                            {
                                this.HeaderIcon = (short)Birthday.Value;
                            }
                            break;
                        default:
                            // Uses the first valid reward as the header. Item[0] throws
                            // ArgumentOutOfRangeException when no slot produced a valid item.
                            SetHeader(this.Item[0]);
                            break;
                    }

                    // HeaderIcon is looked up as an extra resource. The path is replaced only when
                    // that resource exists and is an icon. Otherwise the default case keeps the
                    // path from SetHeader, and the gift-box and birthday cases leave it null.
                    ExtraResourceControl.Data data = ExtraResourceControl.Find(this.HeaderIcon);
                    if (data != null && data.IsIcon)
                    {
                        this.HeaderIconPath = data.DownloadPath;
                    }
                }
                else
                {
                    // Without a header type, the first reward becomes the header; this has the
                    // same non-empty requirement on Item.
                    SetHeader(Item[0]);
                }
            }
            #endregion

            #region Property
            public short Code
            {
                get { return model.code; }
            }
            public short Months
            {
                get { return model.months; }
            }
            public short Days
            {
                get { return model.days; }
            }
            public short? Birthday
            {
                get { return model.birthday; }
            }

            public IconType HeaderIconType
            {
                get;
                private set;
            }
            public short HeaderIcon
            {
                get;
                private set;
            }
            public int HeaderQuantity
            {
                get;
                private set;
            }
            public WWWFile.DownloadPath HeaderIconPath
            {
                get;
                private set;
            }

            public List<PackageItem> Item
            {
                get;
                private set;
            }
            #endregion

            #region Support
            private void AddItem(short? iconType, short? icon, int? quantity)
            {
                PackageItem item = new PackageItem(iconType, icon, quantity);
                if (item.IsValid)
                {
                    this.Item.Add(item);
                }
            }

            /// <summary>
            /// Copies the item's type, icon, quantity and path into the header. It reads .Value on
            /// the item's nullable fields, which throws if any of them is unset.
            /// </summary>
            private void SetHeader(PackageItem item)
            {
                if (item != null)
                {
                    this.HeaderIconType = (IconType)item.IconType.Value;
                    this.HeaderIcon = item.Icon.Value;
                    this.HeaderQuantity = item.Quantity.Value;
                    this.HeaderIconPath = item.IconPath;
                }
            }
            #endregion
        }
        #endregion
    }
}
