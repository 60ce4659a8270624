using System;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.control
{
    public static class SystemControl
    {
        private const string CLASSNAME = "SystemControl";

        /// <summary>
        /// Core
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// System
        /// </summary>
        public static void Open()
        {
            // Close
            Close();

            // Set before the subsystems open, so the first Close after this always runs the full
            // teardown even if an open step fails.
            IsOpened = true;

            // [HOCKEY OPEN] [HOCKEY_CLOSE]
            HockeyAppControl.Open();

            // [TRACKING OPEN] [TRACKING CLOSE]
            TrackingControl.Open(VersionControl.VersionString.ToString());

            // Framework Open
            OpenFramework();

            // Version Open
            VersionControl.Open();

            // Assets path
            Ext.Unity3D.Cdn.WWWFile.Location.BuiltInVersion = VersionControl.VersionBuiltIn;

            // Debug System Open
            DebugControl.Open();

            // Locale
            LocaleControl.Open();

            // Network
            NetworkControl.Open();

            // SSP
            SSP.Open();

            // Scene
            SceneControl.Open();

            // Time sync check on scene change
            SceneControl.ChangingListener = () =>
            {
                NetworkControl.CheckTimeSync();
            };
        }

        /// <summary>
        /// System
        /// </summary>
        public static void Close()
        {
            if (IsOpened == true)
            {
                // Cleared before teardown so a nested or repeated Close does nothing.
                IsOpened = false;

                // [ASSETCONTROL OPEN]
                if (AssetControl.IsOpened == true)
                {
                    AssetControl.Close();
                }
                else
                {
                    // Without a full AssetControl open, only its storages need releasing.
                    AssetControl.CloseAssetStorages();
                }

                // Scene Close : after the UI close.
                SceneControl.Close();

                // SSP Close
                SSP.Close();

                // Network
                NetworkControl.Close();

                // Locale
                LocaleControl.Close();

                // Framework Close
                CloseFramework();

                // [TRACKING OPEN] [TRACKING CLOSE]
                TrackingControl.Close();

                // [HOCKEY OPEN] [HOCKEY_CLOSE]
                HockeyAppControl.Close();

                // Debug System Close
                DebugControl.Close();
            }
        }

        /// <summary>
        /// Loading 진입.
        /// 보통 첫 진입 지점. Splash에서 호출.
        /// </summary>
        public static void Start(SceneControl.SCENE_TYPE sceneType)
        {
            SceneControl.OpenScene(sceneType, null, null);
        }

        /// <summary>
        /// Framework open
        /// </summary>
        static void OpenFramework()
        {
            SSNative.Setup();
            project.client.Cipher.open();
            project.client.CipherSimple.open();
            pthread_win.Setup();

            MiniAudioCS.StartUp(UnityEngine.Debug.Log, UnityEngine.Debug.LogWarning, UnityEngine.Debug.LogWarning);
            BgmPlayer.Create(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_BGM));
            SoundFx.Create(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX));
            int ret = SEQ.seq.seq_open(2, 2, 2);
            // A negative result is only logged, and opening goes on.
            if (0 > ret)
            {
                UnityEngine.Debug.LogError(string.Format("seq.seq_open = {0}", ret));
            }

            SEQ.SeqContext.OpenJni("com.unity3d.player.UnityPlayer");

            // Setup capacities
            WWWFile.Capacity = 1024;
            // 64 * 1024 * 1024 = 67108864 bytes.
            WWWFile.MemoryCapacity = 64 * 1024 * 1024;
        }

        /// <summary>
        /// Framework close
        /// </summary>
        static void CloseFramework()
        {
            // assetBundle of WWW is kept forever even though WWW was destroyed.
            WWWFile.Terminate();

            project.app.view.BackgroundVideo.Close();

            SEQ.SeqContext.CloseJni();

            SEQ.seq.seq_close();
            SoundFx.Destroy();
            BgmPlayer.Destroy();
            MiniAudioCS.StopAll();
            MiniAudioCS.CleanUp();
            project.client.Cipher.close();
            project.client.CipherSimple.close();
            // Unloading unused assets before the collection lets their memory go in the same pass.
            UnityEngine.Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// Update
        /// </summary>
        public static void Update()
        {
            // These two keep updating even while the system is closed.
            NetworkControl.Update();
            TimeControl.Update();

            if (IsOpened == false)
            {
                return;
            }

            // A failure in any update below is logged as a warning and still lets the Escape check
            // run this frame.
            try
            {
                // SOUND: basement of MiniAudioCS
                MiniAudioCS.Update(UnityEngine.Time.deltaTime);

                // Special framework for system. Because all scenes are ahead of it.
                if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame)
                {
                    // Video Update
                    Vdt.VideoTexture.Update(UnityEngine.Time.deltaTime);

                    // WWWFile Update
                    WWWFile.Update();
                    // BGM Update
                    BgmPlayer.Update();
                    project.app.control.contents.UserControl.UpdateHeadphone();
                }

                // Scene Update
                SceneControl.Update();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning(e);
            }
            
            // Back Event
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) == true)
            {
                // [BACKBUTTONMANAGER]
                SceneControl.Back();
            }
        }

        /// <summary>
        /// App Pause / Resume
        /// </summary>
        public static bool IsPaused { get; private set; }
        /// <summary>
        /// Starts at class load and is overwritten on each real suspend.
        /// </summary>
        static DateTime RestartTimer = DateTime.UtcNow;
        /// <summary>
        /// Seconds: 20 * 60 = 1200, i.e. 20 minutes in the background before a restart.
        /// </summary>
        public static float RestartDelay = 20.0f * 60.0f;

        public static void AppSuspend()
        {
            // A repeated suspend is ignored, so RestartTimer keeps the time of the first suspend.
            if (IsPaused == false)
            {
                IsPaused = true;
                RestartTimer = DateTime.UtcNow;
                BgmPlayer.PauseAll();
                SceneControl.AppSuspend();

                // [TRACKING OPEN] [TRACKING CLOSE]
                TrackingControl.EndSession();
            }
        }

        public static void AppResume()
        {
            if (IsPaused == true)
            {
                IsPaused = false;
                MiniAudioCS.mina_restore();
                BgmPlayer.ResumeAll();

                // To restart check
                if (CheckRestart() == true)
                {
                    return;
                }

                // Time sync check
                if (NetworkControl.CheckTimeSync() == true)
                {
                    return;
                }

                // Scene Control resume
                SceneControl.AppResume();

                // [TRACKING OPEN] [TRACKING CLOSE]
                TrackingControl.StartSession();
            }
        }
  
        /// <summary>
        /// Restart check
        /// </summary>
        /// <returns></returns>
        static bool CheckRestart()
        {
            if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame &&
                SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading)
            {
                // Abs makes a clock that moved backwards count as elapsed time too. With the
                // default delay of 1200 seconds, a pause longer than 20 minutes outside Ingame and
                // IngameLoading restarts the app.
                if (RestartDelay < UnityEngine.Mathf.Abs((float)(DateTime.UtcNow - RestartTimer).TotalSeconds) )
                {
                    Reset();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Quit
        /// </summary>
        public static void Quit()
        {
            Ext.Unity3D.UnityExtension.Quit();
        }

        /// <summary>
        /// Restart
        /// </summary>
        public static void Reset()
        {
            view.LoadingIndicator.Complete();

            // Restart
            Restart.Open();
        }

        /// <summary>
        /// 104857600 bytes = 100 * 1024 * 1024, i.e. 100 MiB.
        /// </summary>
        public static long AppSize = 104857600;
        public static int BaseSoundFile = 4;
        public static int SaveSoundFile = 25;
        public static int SaveNewsFile = 14;
    }
}
