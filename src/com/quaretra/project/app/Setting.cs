/*
 * Stores basic game settings in Unity PlayerPrefs. Each property reads or writes one key directly,
 * with no caching, so the next get returns what was just set. Unset keys fall back to the default
 * written in each getter.
 */
using com.quaretra.project.app.util;
using UnityEngine;


namespace com.quaretra.project.app
{
    //============================================================
    //
    // 기초적인 게임설정을 PlayerPrefs 변수로 구현합니다.
    //
    //============================================================

    public static class Setting
    {
        /// <summary>
        /// Bounds for Calibration. The Calibration setter stores its value as given and does not
        /// apply them.
        /// </summary>
        public const float CALI_MIN = -0.2f;
        public const float CALI_MAX = +0.2f;

        static public int NoteSync
        {
            set { PlayerPrefs.SetInt("setting_sync", value); }
            get { return PlayerPrefs.GetInt("setting_sync", 0); }
        }

        static public float Calibration
        {
            set { PlayerPrefs.SetFloat("setting_cali", value); }
            get { return PlayerPrefs.GetFloat("setting_cali", default(float)); }
        }


        static public bool IsLowQuality
        {
            // Stored as 1 or 0, and the getter treats any stored value other than 1 as false.
            set { PlayerPrefs.SetInt("setting_lowq", value ? 1 : 0); }
            get { return PlayerPrefs.GetInt("setting_lowq", 0) == 1; }
        }

        static public int Quality
        {
            set { PlayerPrefs.SetInt("setting_quality", value); }
            // Returns -1 until a value has been stored.
            get { return PlayerPrefs.GetInt("setting_quality", -1); }
        }
    }
}
