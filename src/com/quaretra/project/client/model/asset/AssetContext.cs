/*
 * Describes a set of asset files: a top-level version plus a map from name to Context entries,
 * each with its own file name and version. ToString prints the whole object as indented JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.quaretra.project.client.model.asset
{
    /// <summary>
    /// Asset Context
    /// </summary>
    public class AssetContext
    {
        public class Context
        {
            public string file;
            public int version;
        }

        /// <summary>
        /// Stays 0, and context stays null, unless deserialization supplies them.
        /// </summary>
        public int version = 0;

        public IDictionary<string, Context> context = null;

        /// <summary>
        /// String으로 변환한다.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(
                this,
                Newtonsoft.Json.Formatting.Indented
            ).ToString();
        }
    }
}
