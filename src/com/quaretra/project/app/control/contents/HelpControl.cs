/*
 * Builds static tables of help-image download paths in Korean and English while help is open, and
 * answers lookups by list position or by screen. Open calls Close, fills ImageMap, copies its
 * values into OrderList, then fills FullImageMap. Close sets IsOpened to false and drops all three
 * tables. Each Data entry, as it is built, reads image names for consecutive locale codes from a
 * base code and passes each resulting path to AssetControl.AddDownloadPath. Lookups return null
 * while closed, and for languages other than koKR and enUS.
 */
using static Ext.Unity3D.Cdn.WWWFile;
using System.Collections.Generic;
using System.Text;

namespace com.quaretra.project.app.control.contents
{
    using client.model.type;
    public class HelpControl
    {
        private const string CLASSNAME = "HelpControl";

        public static bool IsOpened { get; private set; }
        public static Dictionary<STATE, Data> ImageMap { get; private set; }
        public static List<Data> OrderList { get; private set; }
        public static Dictionary<STATE, Data> FullImageMap { get; private set; }

        public static void Open()
        {
            // Clearing first lets a repeated Open rebuild every table from scratch. On the first
            // Open, Close does nothing because IsOpened is still false.
            Close();

            IsOpened = true;

            ImageMap = new Dictionary<STATE, Data>();
            ImageMap.Add(STATE.League, new Data(25106001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));
            ImageMap.Add(STATE.Music, new Data(25206001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));
            ImageMap.Add(STATE.Card, new Data(25306001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));
            ImageMap.Add(STATE.CardBook, new Data(26506001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));
            ImageMap.Add(STATE.Etc, new Data(25406001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));

            OrderList = new List<Data>();
            // FindImages reads entries by position in OrderList, so the index of each screen
            // follows the order in which this dictionary enumerates its values.
            var eData = ImageMap.GetEnumerator();
            while(eData.MoveNext())
            {
                var data = eData.Current.Value;
                OrderList.Add(data);
            }

            FullImageMap = new Dictionary<STATE, Data>();
            FullImageMap.Add(STATE.League, new Data(26106001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.Music, new Data(26206001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.Card, new Data(26306001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.CardBook, new Data(181401001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.Store, new Data(25526003, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.Message, new Data(26406001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            // These two entries read their images from the regular help folder, not the
            // full-screen one.
            FullImageMap.Add(STATE.StarLeague, new Data(25600001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));
            FullImageMap.Add(STATE.StarMusic, new Data(25700001, AssetPathControl.PATH_FOLDER_IMAGE_HELP));
            FullImageMap.Add(STATE.Lobby, new Data(26006001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
            FullImageMap.Add(STATE.LobbySuperstar, new Data(26016001, AssetPathControl.PATH_FOLDER_IMAGE_HELP_FULL));
        }
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                ImageMap = null;
                OrderList = null;
                FullImageMap = null;
            }
        }

        public static List<DownloadPath> FindImages(int index, Language language)
        {
            if (IsOpened == true)
            {
                // The index must be from 0 to OrderList.Count - 1, or the List indexer throws
                // ArgumentOutOfRangeException.
                var data = OrderList[index];
                if (data != null)
                {
                    switch (language)
                    {
                        case Language.koKR:
                            return data.KoreanPathList;
                        case Language.enUS:
                            return data.EnglishPathList;
                    }
                }
            }
            return null;
        }
        public static List<DownloadPath> FindFullImages(STATE state, Language language)
        {
            Data data;
            // The && stops before FullImageMap is touched when help is closed, which matters
            // because Close sets that map to null.
            if (IsOpened == true && FullImageMap.TryGetValue(state, out data) == true)
            {
                switch (language)
                {
                    case Language.koKR:
                        return data.KoreanPathList;
                    case Language.enUS:
                        return data.EnglishPathList;
                }
            }
            return null;
        }

        public enum STATE
        {
            League,
            Music,
            Card,
            CardBook,

            Message,
            Store,

            Etc,

            StarLeague,
            StarMusic,

            Lobby,
            LobbySuperstar
        }

        public class Data
        {
            /// <summary>
            /// Language 0 builds the Korean list and language 1 the English list. Both lists are
            /// built and their paths registered for download here, during Open.
            /// </summary>
            public Data(int localeCode, StringBuilder folder)
            {
                KoreanPathList = Setup(localeCode, folder, 0);
                EnglishPathList = Setup(localeCode, folder, 1);
            }

            public List<DownloadPath> KoreanPathList { get; private set; }
            public List<DownloadPath> EnglishPathList { get; private set; }

            private List<DownloadPath> Setup(int localeCode, StringBuilder folder, short language)
            {
                var outList = new List<DownloadPath>();
                // The loop has no fixed bound and stops at the first empty name. For example, with
                // base 25106001 it tries 25106001, then 25106002, and so on. If the name for the
                // base code itself is empty, the list stays empty.
                for(int i = 0; true; ++i)
                {
                    var no = localeCode + i;
                    var name = LocaleControl.GetStringWantlang(no, language);
                    if (string.IsNullOrEmpty(name) == true)
                        break;

                    // The code number and the language digit are passed as text, for example
                    // "25106001" and "0".
                    var path = AssetPathControl.ToImagePath(name, folder, no.ToString(), language.ToString());
                    AssetControl.AddDownloadPath(path);
                    outList.Add(path);
                }
                return outList;
            }
        }
    }
}
