/*
 * Forwards Count and First to the Storage keyed by short for IntensifyEventData. Callers can walk
 * its entries in insertion order from First, which is null when the store is empty.
 */
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.client.storage
{
    /// <summary>
    /// Storage&lt;short, IntensifyEventData&gt; 의 단축
    /// </summary>
    public static class IntensifyEventDataStorage
    {
        public static int Count { get { return Storage<short, IntensifyEventData>.Count; } }

        public static LinkedListNode<KeyValuePair<short, IntensifyEventData>> First { get { return Storage<short, IntensifyEventData>.First; } }
    }
}
