/*
 * Indexes consecutive-attendance reward records and derives the rewards shown for the current
 * month, ordered by consecutive-day count. Open builds Map from the AttendanceConsecutiveData
 * store, keyed by store key, and then calls UpdateDisplayList. UpdateDisplayList keeps the entries
 * whose Months equals TimeControl.CurrentTime.Month and sorts them ascending by Consecutive into
 * DisplayList. LastConsecutive reads the largest count from the end of that sorted list.
 * UpdateDisplayList can be called again to rebuild the list, and it does nothing while closed.
 */
using UnityEngine;
using System.Collections.Generic;

using Ext.Collection.AntiGC;
using com.quaretra.project.app.control.contents.model;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.app.control.contents
{
    public class AttendanceConsecutiveControl
    {
        #region Const
        private const string CLASSNAME = "AttendanceConsecutiveControl";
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

        public static FastArray<Data> DisplayList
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

            Map = new Dictionary<short, Data>(Storage<short, AttendanceConsecutiveData>.Count);

            LinkedListNode<KeyValuePair<short, AttendanceConsecutiveData>> node = Storage<short, AttendanceConsecutiveData>.First;
            while (node != null)
            {
                KeyValuePair<short, AttendanceConsecutiveData> pair = node.Value;
                node = node.Next;

                Data element = new Data(pair.Value);
                Map.Add(pair.Key, element);
            }

            UpdateDisplayList();
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }

        public static Data Find(short code)
        {
            Data result = null;
            if (IsOpened && Map.TryGetValue(code, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds DisplayList from scratch on each call, so it reflects the month at the moment
        /// of the call.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if (IsOpened)
            {
                List<Data> temp = new List<Data>();

                Dictionary<short, Data>.Enumerator en = Map.GetEnumerator();
                while (en.MoveNext())
                {
                    try
                    {
                        Data element = en.Current.Value;
                        // Months is compared with the calendar month (1 to 12) and the year is
                        // ignored. A record with Months 3 is shown only while the current time is
                        // in March.
                        if (element.Months == TimeControl.CurrentTime.Month)
                        {
                            temp.Add(element);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }

                // Ascending by Consecutive, for example 7, 14, 28. List.Sort is unstable, so
                // records with equal counts keep no guaranteed order.
                temp.Sort(delegate (Data l, Data r)
                {
                    if (l.Consecutive < r.Consecutive) return -1;
                    if (l.Consecutive > r.Consecutive) return 1;
                    return 0;
                });

                // The sorted entries are copied into a FastArray whose capacity is exactly the
                // number of entries kept.
                DisplayList = new FastArray<Data>(temp.Count);
                for (int i = 0; i < temp.Count; i++)
                {
                    try
                    {
                        DisplayList.Add(temp[i]);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning(e);
                        Debug.LogWarning("IDX:" + i);
                    }
                }
            }
        }
        #endregion

        #region Get Method
        /// <summary>
        /// Relies on the ascending sort, so the last element holds the highest count. For example,
        /// 7, 14, 28 returns 28. The result is 0 while closed or when no record matches the month.
        /// </summary>
        public static int LastConsecutive
        {
            get
            {
                if (IsOpened)
                {
                    int count = DisplayList.Count;
                    if (count <= 0) return 0;

                    return DisplayList[count - 1].Consecutive;
                }

                return 0;
            }
        }
        #endregion

        #region Inner Class
        public class Data
        {
            #region Field
            private AttendanceConsecutiveData model;
            #endregion

            #region Constract
            public Data(AttendanceConsecutiveData model)
            {
                this.model = model;

                PackageItem item = new PackageItem(model.iconType, model.icon, model.quantity);
                // Item stays null when the reward fields do not form a valid PackageItem, so
                // callers must check for null.
                if (item.IsValid)
                {
                    this.Item = item;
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
            public short Consecutive
            {
                get { return model.consecutive; }
            }
            public PackageItem Item
            {
                get;
                private set;
            }
            #endregion
        }
        #endregion
    }
}
