/*
 * Keeps news rows from Storage keyed by Storage key, and picks the one to show now for the current
 * built-in language. Display terms are treated as yearly windows. Before testing a row,
 * GetExtraNews calls SetYear, which rewrites that row's cached DisplayTerm into the current year,
 * so the term changes as a side effect of each query. Lookups return null when the map is closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.quaretra.project.client;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using com.quaretra.project.app.util;


namespace com.quaretra.project.app.control.contents
{
    public class ExtraNewsControl
    {
        #region FIELD

        private const string CLASSNAME = "NewsControl";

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
            Map = new Dictionary<short, Data>(Storage<short, ExtraNewsData>.Count);
            Storage<short, ExtraNewsData>.LinkedListNode node;
            for (node = Storage<short, ExtraNewsData>.First; node != null; node = node.Next)
            {
                KeyValuePair<short, ExtraNewsData> pair = node.Value;
                Data val = new Data(pair.Value);
                Map.Add(pair.Key, val);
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

        /// <summary>
        /// Returns the first entry that the dictionary enumeration reaches which matches the
        /// language and whose term contains the current time. It returns null if none does.
        /// </summary>
        public static Data GetExtraNews()
        {
            if (IsOpened)
            {
                DateTime now = TimeControl.CurrentTime;
                List<Data> list = new List<Data>();
                var iter = Map.GetEnumerator();
                while (iter.MoveNext())
                {
                    try
                    {
                        Data val;
                        var pair = iter.Current;
                        val = pair.Value;
                        if (val.TargetLanguage == LocaleControl.LanguageBuiltInType)
                        {
                            // SetYear must run before IsDisplayed, because the stored term may
                            // carry any year.
                            val.SetYear(now);
                            if (val.IsDisplayed(now))
                            {
                                return val;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }
            }
            return null;
        }

        // Data.
        public class Data
        {
            private ExtraNewsData model;

            private Term displayTerm;
            private Uri uri;

            public Data(ExtraNewsData model)
            {
                this.model = model;
            }

            public short Code
            {
                get { return model.code; }
            }

            public Language TargetLanguage
            {
                get { return model.targetLanguage; }
            }

            public string ImageUrl
            {
                get { return model.image; }
            }

            public Term DisplayTerm
            {
                get
                {
                    if (displayTerm == null)
                    {
                        // Built once and then reused. SetYear later mutates this same Term object
                        // in place.
                        displayTerm = TypeUtility.ToTerm(model, +05, -5);
                    }
                    return displayTerm;
                }
            }

            public Uri Uri
            {
                get
                {
                    if (uri == null)
                    {
                        // Built lazily from the model string on first read. new Uri throws
                        // UriFormatException for text it cannot parse as an absolute URI. A value
                        // assigned through the setter replaces it.
                        uri = new Uri(model.uri);
                    }
                    return uri;
                }
                set
                {
                    uri = value;
                }
            }

            /// <summary>
            /// Keeps month, day and time of the stored window but moves it to now's year. A window
            /// that wraps past New Year is stretched around now. For example, Dec 20 to Jan 10 with
            /// now on Jan 5, 2024 becomes Dec 20, 2023 to Jan 10, 2024; with now on Dec 25, 2024 it
            /// becomes Dec 20, 2024 to Jan 10, 2025.
            /// </summary>
            public void SetYear(DateTime now)
            {
                DateTime start = DisplayTerm.StartAt;
                DateTime end = DisplayTerm.EndAt;

                // A stored Feb 29 makes this constructor throw ArgumentOutOfRangeException in a
                // non-leap year.
                DateTime newStart = new DateTime(now.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                DateTime newEnd = new DateTime(now.Year, end.Month, end.Day, end.Hour, end.Minute, end.Second);
                if (newEnd < newStart)
                {
                    if (now <= newEnd)
                    {
                        newStart = newStart.AddYears(-1);
                    }
                    else
                    {
                        newEnd = newEnd.AddYears(1);
                    }
                }

                DisplayTerm.Set(newStart, newEnd);
            }

            public bool IsDisplayed(DateTime now)
            {
                return (DisplayTerm.Contains(now));
            }
        }

        #endregion
    }

}
