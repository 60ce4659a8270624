/*
 * Keeps a clock tied to the server. Refresh asks the server for a timestamp and, on success,
 * stores it together with the native platform time at that moment, so any later time is the server
 * time plus the native time elapsed since then. The Current* values are cached once per frame
 * (Update advances the frame counter), while the Real* values are recomputed on every read. Until
 * a sync succeeds, every getter returns a sentinel: -1, DateTime.MinValue, 0 or Sunday.
 */
using System;
using UnityEngine;
using com.quaretra.project.client;

namespace com.quaretra.project.app.control
{
    public static class TimeControl
    {
        private const string CLASSNAME = "TimeControl";

        // Proerties
        public static long NativeMonotonicTimeMs
        {
            // Only differences from BaseCpuTimeMs are ever used, so the origin of this native time
            // does not matter.
            get { return (long)SEQ.seq.seq_platform_time_ms(); }
        }

        //
        // 멤버
        //
        public static bool IsOpened { get; private set; }

        //
        // Open Close
        //
        public static void Open(Action<com.quaretra.project.client.Client.NetworkHandler> callback)
        {
            // Close only clears the flags when already open, so calling it first lets Open be
            // called repeatedly.
            Close();

            IsOpened = true;
            Refresh(callback, true);
        }
        public static void Close()
        {            
            if (IsOpened == true )
            {
                IsOpened = false;
                // Clearing IsSynced makes every time getter fall back to its sentinel until the
                // next successful Refresh.
                IsSynced = false;
            }
        }

        // Member Properties, Reading only.
        public static long ServerRealTimeMs { get; private set; }
        public static DateTime ServerRealTime { get; private set; }
        public static long BaseCpuTimeMs { get; private set; }
        public static DateTime BaseCpuTime { get; private set; }
        /// <summary>
        /// Server time minus the device UTC clock at sync; RealTimeBySystem adds it back to the
        /// device clock, so it follows any later device clock change.
        /// </summary>
        public static TimeSpan SystemTimeTerm { get; private set; }
        public static bool IsSynced { get; private set; }

        public static void Update()
        {
            // SystemControl.Update calls this every frame, even before the system is opened, which
            // invalidates the per-frame cache below.
            ++Frame;
        }

        // Calculate CurrentTime - once every frame
        static ulong Frame = 0;
        static ulong CurrentLocalTimePerFrame_ = 0;
        static long CurrentLocalTimeMs_ = 0;
        static long CurrentTimeMs_ = 0;
        static DateTime CurrentTime_;
        static void UpdateCurrentTimes()
        {
            // The first read in a frame computes the values and later reads in the same frame
            // reuse them, so all Current* getters agree within one frame.
            if (CurrentLocalTimePerFrame_ != Frame)
            {
                CurrentLocalTimePerFrame_ = Frame;
                CurrentLocalTimeMs_ = NativeMonotonicTimeMs - BaseCpuTimeMs;
                // Example: a server timestamp of 1,000,000 ms, a base of 5,000 and a native time
                // of 7,500 give local 2,500 and current 1,002,500.
                CurrentTimeMs_ = ServerRealTimeMs + CurrentLocalTimeMs_;
                CurrentTime_ = CurrentTimeMs_.MsToDateTime();
            }
        }

        // Properties, Reading only.
        public static long CurrentLocalTimeMs
        {
            get
            {
                if (IsSynced == false)
                {
                    return -1;
                }
                UpdateCurrentTimes();
                return CurrentLocalTimeMs_;
            }
        }
        public static long CurrentTimeMs
        {
            get
            {
                if (IsSynced == false)
                {
                    return -1;
                }
                UpdateCurrentTimes();
                return CurrentTimeMs_;
            }
        }
        public static DateTime CurrentTime
        {
            get
            {
                if (IsSynced == false)
                {
                    return DateTime.MinValue;
                }
                UpdateCurrentTimes();
                return CurrentTime_;
            }
        }
        // ** Server is GMT00:00.
        public static long CurrentDay
        {
            get
            {
                if (IsSynced == false)
                {
                    return 0;
                }
                // Counts whole days in the DateTime's ticks since DateTime.MinValue, truncated
                // toward zero.
                return (long)(new TimeSpan(CurrentTime.Ticks)).TotalDays;
            }
        }
        public static int CurrentDayOfMonth
        {
            get
            {
                if (IsSynced == false)
                {
                    return 0;
                }
                return CurrentTime.Day;
            }
        }
        public static DayOfWeek CurrentDayOfWeek
        {
            get
            {
                if (IsSynced == false)
                {
                    return DayOfWeek.Sunday;
                }
                return CurrentTime.DayOfWeek;
            }
        }

        public static long RealLocalTimeMs
        {
            get
            {
                if (IsSynced == false)
                {
                    return -1;
                }
                // Unlike CurrentLocalTimeMs this reads the native time on each call, so two reads
                // in one frame can differ.
                return NativeMonotonicTimeMs - BaseCpuTimeMs;
            }
        }
        public static long RealTimeMs
        {
            get
            {
                if (IsSynced == false)
                {
                    return -1;
                }
                return ServerRealTimeMs + RealLocalTimeMs;
            }
        }
        public static DateTime RealTime
        {
            get
            {
                if (IsSynced == false)
                {
                    return DateTime.MinValue;
                }
                return RealTimeMs.MsToDateTime();
            }
        }
        public static long RealDay
        {
            get
            {
                if (IsSynced == false)
                {
                    return 0;
                }
                return (long)(new TimeSpan(RealTime.Ticks)).TotalDays;
            }
        }
        public static int RealDayOfMonth
        {
            get
            {
                if (IsSynced == false)
                {
                    return 0;
                }
                return RealTime.Day;
            }
        }
        public static DayOfWeek RealDayOfWeek
        {
            get
            {
                if (IsSynced == false)
                {
                    return DayOfWeek.Sunday;
                }
                return RealTime.DayOfWeek;
            }
        }
        public static DateTime RealTimeBySystem
        {
            get
            {
                if (IsSynced == false)
                {
                    return DateTime.MinValue;
                }
                return DateTime.UtcNow.Add(SystemTimeTerm);
            }
        }
        
        
        public static int RefreshGeneration { get; private set; }
        public static void Refresh(Action<Client.NetworkHandler> callback, bool isNetworkTest = false)
        {
            // The generation is captured for the reply; a newer Refresh bumps the counter, and the
            // older reply is then ignored entirely, callback included.
            int generation = ++RefreshGeneration;

            // The flag is cleared immediately, so time getters return sentinels while the request
            // is pending.
            IsSynced = false;

            // The request is given setTimer(15f, -1f), and the Network external option only when
            // isNetworkTest is true; Open always passes true.
            client.command.Platform.getTimestamp((Client.NetworkHandler handle, long timestamp) =>
            {
                // Generation check
                if (generation == RefreshGeneration)
                {
                    // Server construction
                    if (handle.isSucceed == true)
                    {
                        ServerRealTimeMs = timestamp;
                        ServerRealTime = ServerRealTimeMs.MsToDateTime();

                        // The base is sampled when the reply is handled, so any delay before that
                        // is not added to the server time.
                        BaseCpuTimeMs = NativeMonotonicTimeMs;
                        BaseCpuTime = BaseCpuTimeMs.MsToDateTime();

                        // Example: a server time 3 seconds ahead of the device clock gives a term
                        // of +3 s.
                        SystemTimeTerm = ServerRealTime - DateTime.UtcNow;

                        // Only a successful reply sets the flag; on failure it stays false, but
                        // the callback still receives the handle.
                        IsSynced = true;
                    }

                    // Call
                    if (callback != null)
                    {
                        callback(handle);
                    }
                }
            }, isNetworkTest).setTimer(15f, -1f).setExternalOption(isNetworkTest == true ? Client.ExternalOption.Network : Client.ExternalOption.None);
        }
    }
}
