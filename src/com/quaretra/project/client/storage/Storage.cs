/*
 * Keeps one static store per key and value type pair. A Dictionary finds each entry by key and
 * points to that entry's node in a LinkedList, which keeps the insertion order. Open clears the
 * store, adds the given values under the keys that getKey returns, and marks the store opened.
 * Close clears it and marks it closed. Because the class is static and generic, each K, V pair,
 * such as short with MusicData, has its own separate fields.
 */
using System;
using System.Collections.Generic;
using Ext;

namespace com.quaretra.project.client.storage
{
    /// <summary>
    /// 키로 찾는 모델 데이터 저장소 (열린 순서를 유지)
    /// </summary>
    public static class Storage<K, V>
    {
        /// <summary>
        /// Returns a value's key. Open calls it once for each value in the array.
        /// </summary>
        public delegate K GetKeyCallback(V v);

        #region LinkedListNode
        /// <summary>
        /// A read-only wrapper over a list node, used to walk the entries through Next.
        /// </summary>
        public class LinkedListNode
        {
            private readonly System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>> node;

            private LinkedListNode(System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>> node)
            {
                this.node = node;
            }

            public LinkedListNode Next { get { return node.Next; } }

            public KeyValuePair<K, V> Value { get { return node.Value; } }

            public static implicit operator LinkedListNode(System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>> node)
            {
                // A null node converts to null, so Next past the last entry gives null.
                return (null == node) ? null : new LinkedListNode(node);
            }
        }

        /// <summary>
        /// DisposeMap 에 등록되어 태그로 저장소를 닫는다
        /// </summary>
        private sealed class Disposer : IDisposable
        {
            public void Dispose()
            {
                // Cleared before Close, so the next Open registers a new Disposer even when it
                // uses the same tag.
                disposeTag = null;
                Close();
            }
        }
        #endregion

        #region Field
        private static string disposeTag;
        private static Dictionary<K, System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>>> map = new Dictionary<K, System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>>>();
        private static LinkedList<KeyValuePair<K, V>> list = new LinkedList<KeyValuePair<K, V>>();
        #endregion

        #region Property
        public static bool IsOpened { get; private set; }
        public static int Count { get { return list.Count; } }
        public static System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>> First { get { return list.First; } }
        public static IEnumerable<KeyValuePair<K, V>> KeyValues { get { return list; } }
        /// <summary>
        /// Yields lazily in insertion order. Changing the store while this is being enumerated
        /// makes the LinkedList enumerator throw.
        /// </summary>
        public static IEnumerable<V> Values
        {
            get
            {
                foreach (KeyValuePair<K, V> pair in list)
                {
                    yield return pair.Value;
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 데이터로 저장소를 새로 연다. tag 로 DisposeMap 에서 함께 닫힌다.
        /// </summary>
        public static void Open(V[] values, GetKeyCallback getKey, string tag)
        {
            // Clears first, so no value from an earlier Open remains. A null array opens an empty
            // store.
            Clear();
            if (null != values)
            {
                foreach (V v in values)
                {
                    Add(getKey(v), v);
                }
            }
            IsOpened = true;
            // Registers only when the tag differs from the last registered one, so reopening under
            // the same tag adds no second Disposer.
            if (disposeTag != tag)
            {
                disposeTag = tag;
                DisposeMap.Add(tag, new Disposer());
            }
        }

        public static void Close()
        {
            Clear();
            IsOpened = false;
        }

        public static void Clear()
        {
            map.Clear();
            list.Clear();
        }

        public static void Add(K key, V value)
        {
            System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>> node;
            if (map.TryGetValue(key, out node))
            {
                // A duplicate key replaces the value but keeps the entry's original place. For
                // example, adding keys 1, 2, 1 leaves the order 1, 2, with the later value stored
                // for 1.
                node.Value = new KeyValuePair<K, V>(key, value);
            }
            else
            {
                map.Add(key, list.AddLast(new KeyValuePair<K, V>(key, value)));
            }
        }

        public static bool Contains(K key)
        {
            return map.ContainsKey(key);
        }

        public static V Find(K key)
        {
            System.Collections.Generic.LinkedListNode<KeyValuePair<K, V>> node;
            // A missing key gives default(V), which is null for reference types. Use Contains to
            // tell a missing key apart from a stored default.
            return map.TryGetValue(key, out node) ? node.Value.Value : default(V);
        }
        #endregion
    }
}
