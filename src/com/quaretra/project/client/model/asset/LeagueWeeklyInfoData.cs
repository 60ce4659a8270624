/*
 * Asset row with a class name key, color and tip image strings, and short degrade and promote
 * values.
 */
using System;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// League Weekly Info
    /// </summary>
    public class LeagueWeeklyInfoData : IAsset
    {
        public int className;
        public String classColor;
        public String tipImage;
        public short degrade;
        public short promote;
    }
}
