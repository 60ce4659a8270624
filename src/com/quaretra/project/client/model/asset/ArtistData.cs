/*
 * Artist asset row read from JSON. It implements ISorted through an index property and otherwise
 * holds locale keys, image names and dates as plain fields.
 */
using System;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.itf;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Artist
    /// </summary>
    public class ArtistData : IAsset, ISorted
    {
        /// <summary>
        /// The JSON key orderIndex fills this property.
        /// </summary>
        [JsonProperty(PropertyName = "orderIndex")]
        public short index { get; set; }
        public int localeName;
        public short group;
        /// <summary>
        /// Nullable, so an absent or null position stays null instead of becoming enum value zero.
        /// </summary>
        public PositionType? position;
        public String nameImage;
        public String profileImage;
        public String emptyImageSmall;
        public String emptyImageLarge;
        public int birthday;
        public int debut;
        public int debutAlbum;
        public bool isProfileImage;

        public string analyticsData;
    }
}
