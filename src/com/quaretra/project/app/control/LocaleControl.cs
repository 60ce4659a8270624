/*
 * Loads three built-in CSV tables from Unity Resources (locale strings, languages and game
 * config), converts each to JSON with a per-column layout, and passes it to
 * AssetControl.OpenStorage with a callback that picks each record's key. After Open, text lookups
 * go through Storage<int, LocaleData>, keyed by code32. The chosen language code is kept in
 * PlayerPrefs under "language" and falls back to VersionControl.BuildLanguage. GetString,
 * GetStringWantlang and TryParseString resolve a code by indexing the record's value with a
 * language code, and return an empty string when no record matches.
 */
using com.quaretra.project.app.util;
using com.quaretra.project.client.storage;
using com.quaretra.project.client.model;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using UnityEngine;
using System;

namespace com.quaretra.project.app.control
{
    public static class LocaleControl
    {
        private const string CLASSNAME = "LocaleControl";

        public const string stringLanguage = "Language";

        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Key selectors tell the storage which field of a parsed record to index by: code32 for
        /// locale rows, and code for language and game config rows.
        /// </summary>
        private static Storage<int, LocaleData>.GetKeyCallback localeKeyCallback = delegate (LocaleData v)
        {
            return v.code32;
        };

        private static Storage<short, LanguageData>.GetKeyCallback languageKeyCallback = delegate (LanguageData v)
        {
            return v.code;
        };

        private static Storage<short, GameConfigData>.GetKeyCallback gameConfigKeyCallback = delegate (GameConfigData v)
        {
            return v.code;
        };

        public static void Open()
        {
            // Close runs first so that a repeated Open starts from a cleared flag; Close only
            // resets IsOpened and does not touch the tables already handed to storage.
            Close();
            IsOpened = true;

            string sJsonString;
            // Locale rows have a code column, then three string columns wrapped between ArrayOpen
            // and ArrayClose, so each record's value becomes a three-element array that the
            // lookups index by language code.
            sJsonString = TypeUtility.CsvToJson(
                Resources.Load<TextAsset>("Data/locale_builtin").text,
                new TypeUtility.CsvToJsonParseInfo[] {
                    new TypeUtility.CsvToJsonParseInfo("code"),
                    new TypeUtility.CsvToJsonParseInfo("value", TypeUtility.CsvToJsonParseInfo.TYPE.ArrayOpen),
                    new TypeUtility.CsvToJsonParseInfo("", TypeUtility.CsvToJsonParseInfo.TYPE.String),
                    new TypeUtility.CsvToJsonParseInfo("", TypeUtility.CsvToJsonParseInfo.TYPE.String),
                    new TypeUtility.CsvToJsonParseInfo("", TypeUtility.CsvToJsonParseInfo.TYPE.String),
                    new TypeUtility.CsvToJsonParseInfo("", TypeUtility.CsvToJsonParseInfo.TYPE.ArrayClose)
                },
                true, 3, 1
            );
            AssetControl.OpenStorage(sJsonString, localeKeyCallback);

            sJsonString = TypeUtility.CsvToJson(
                Resources.Load<TextAsset>("Data/language_builtin").text,
                new TypeUtility.CsvToJsonParseInfo[] {
                    new TypeUtility.CsvToJsonParseInfo("code"),
                    new TypeUtility.CsvToJsonParseInfo("value", TypeUtility.CsvToJsonParseInfo.TYPE.String)
                },
                true, 3, 0
            );
            AssetControl.OpenStorage(sJsonString, languageKeyCallback);
            // The getter already falls back to the build language when nothing is saved, so this
            // branch runs only when -1 was stored under "language".
            if (LanguageCode == -1)
            {
                LanguageCode = (short)VersionControl.BuildLanguage;
            }

            // Game config rows keep string, integer, float and boolean columns side by side, keyed
            // by code.
            sJsonString = TypeUtility.CsvToJson(
                Resources.Load<TextAsset>("Data/game_config_builtin").text,
                new TypeUtility.CsvToJsonParseInfo[] {
                    new TypeUtility.CsvToJsonParseInfo("code"),
                    new TypeUtility.CsvToJsonParseInfo("stringValue", TypeUtility.CsvToJsonParseInfo.TYPE.String),
                    new TypeUtility.CsvToJsonParseInfo("integerValue"),
                    new TypeUtility.CsvToJsonParseInfo("floatValue"),
                    new TypeUtility.CsvToJsonParseInfo("booleanValue")
                },
                true, 3, 1
            );
            AssetControl.OpenStorage(sJsonString, gameConfigKeyCallback);
        }
        
        public static void Close()
        {
            if (!IsOpened)
            {
                return;
            }
            IsOpened = false;
        }

        public static short LanguageCode
        {
            get
            {
                
                // The setter writes the same "language" key; until something is saved, the build
                // language is returned.
                return (short)PlayerPrefs.GetInt("language", (short)VersionControl.BuildLanguage);
            }

            set
            {
                PlayerPrefs.SetInt("language", value);
            }
        }
        
        public static LanguageData LanguageData
        {
            get
            {
                return Storage<short, LanguageData>.Find(LanguageCode);
            }
        }

        public static class LanguageBuiltInTypes { public const Language KO = Language.koKR; }

        /// <summary>
        /// Casts the stored code straight to Language, so the saved numeric code and the enum
        /// values share one numbering.
        /// </summary>
        public static Language LanguageBuiltInType
        {
            get
            {
                return (Language)LanguageCode;
            }
        }
        
        public static string GetString(int code32)
        {
            // Uses the saved LanguageCode as the index into value, so changing the language
            // preference changes which entry every later call returns.
            LocaleData data = Storage<int, LocaleData>.Find(code32);

            if (data != null)
            {
                return data.value[LanguageCode];
            }

            return string.Empty;
          
        }
        public static string GetStringWantlang(int code32,short language)
        {
            // Same lookup as GetString, but it uses the caller's language instead of the saved
            // preference.
            LocaleData data = Storage<int, LocaleData>.Find(code32);

            if (data != null)
            {
                return data.value[language];
            }

            return string.Empty;
          
        }

        /// <summary>
        /// Returns exactly what GetString(code32) returns.
        /// </summary>
        public static string GetString(int code32,string tempStr)
        {
    
            return  GetString( code32);


        }

        
        public static string TryParseString(string codeStr)
        {
            int code;
            // A string that does not parse as an int, or a code with no record, yields an empty
            // string.
            if (int.TryParse(codeStr, out code))
            {
                LocaleData data = Storage<int, LocaleData>.Find(code);

                if (data != null)
                {
                    return data.value[LanguageCode];
                }
            }

            return string.Empty;
        }
    }
}
