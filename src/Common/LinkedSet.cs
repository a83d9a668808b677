/*
 * Keeps unique items in the order they were first added. A LinkedList holds the order and a
 * Dictionary maps each item to its list node, so Add, Remove and Contains need no scan. The two
 * collections must always change together. Enumeration walks the list, so Add(a), Add(b), Add(a)
 * enumerates as a, b.
 */
using System.Collections;
using System.Collections.Generic;

namespace Common
{
    public class LinkedSet<T> : IEnumerable<T>
    {
        LinkedList<T> list;
        Dictionary<T, LinkedListNode<T>> dictionary;

        public LinkedSet()
        {
            list = new LinkedList<T>();
            dictionary = new Dictionary<T, LinkedListNode<T>>();
        }

        /// <summary>
        /// The comparer decides which items count as duplicates, for both lookups and removals.
        /// </summary>
        public LinkedSet(IEqualityComparer<T> comparer)
        {
            list = new LinkedList<T>();
            dictionary = new Dictionary<T, LinkedListNode<T>>(comparer);
        }

        public bool Add(T t)
        {
            // A duplicate is rejected and keeps its original position in the order.
            if (dictionary.ContainsKey(t))
                return false;
            LinkedListNode<T> node = list.AddLast(t);
            dictionary.Add(t, node);
            return true;
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T t in collection)
            {
                Add(t);
            }
        }

        public bool Remove(T t)
        {
            LinkedListNode<T> node;
            // The stored node lets the list unlink the item directly instead of searching for it.
            bool found = dictionary.TryGetValue(t, out node);
            if (!found) return false;
            dictionary.Remove(t);
            list.Remove(node);
            return true;
        }

        public void Clear()
        {
            list.Clear();
            dictionary.Clear();
        }

        public bool Contains(T t)
        {
            return dictionary.ContainsKey(t);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }
}
