/*
 * Shortcut for Count and First of Storage<short, MusicData>. Its entries are walked from First in
 * the order they were added, and First is null when the store is empty.
 */
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.client.storage
{
    /// <summary>
    /// Storage&lt;short, MusicData&gt; 의 단축
    /// </summary>
    public static class MusicDataStorage
    {
        public static int Count { get { return Storage<short, MusicData>.Count; } }

        public static LinkedListNode<KeyValuePair<short, MusicData>> First { get { return Storage<short, MusicData>.First; } }
    }
}
