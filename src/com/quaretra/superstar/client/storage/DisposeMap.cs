/*
 * Static registry that groups IDisposable objects under string tags, so a whole tag, or
 * everything, can be disposed at once. Within a tag, objects are disposed in the order they were
 * added.
 */
using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.client.storage
{
    public static class DisposeMap
    {
        private static Dictionary<string, LinkedList<IDisposable>> Map = new Dictionary<string, LinkedList<IDisposable>>();

        /// <summary>
        /// Creates the tag's list on first use. Adding the same object twice stores it twice, so it
        /// is later disposed twice.
        /// </summary>
        public static void AddObject(string tag, IDisposable itf)
        {
            LinkedList<IDisposable> itfList;
            if (Map.TryGetValue(tag, out itfList) == false)
            {
                itfList = new LinkedList<IDisposable>();
                Map.Add(tag, itfList);
            }

            itfList.AddLast(itf);
        }

        /// <summary>
        /// Removes only the first matching node. Returns false if the tag or the object is absent,
        /// and an emptied list stays in the map.
        /// </summary>
        public static bool RemoveObject(string tag, IDisposable itf)
        {
            LinkedList<IDisposable> itfList;
            if (Map.TryGetValue(tag, out itfList))
            {
                LinkedListNode<IDisposable> pNode;
                pNode = itfList.Find(itf);
                if (pNode != null)
                {
                    itfList.Remove(pNode);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Swaps in a fresh map first, so any add or remove made from inside Dispose goes to the
        /// new map and not to the one being enumerated, which would throw.
        /// </summary>
        public static void DisposeAll()
        {
            Dictionary<string, LinkedList<IDisposable>> tempMap = Map;
            Reset();

            foreach (var pair in tempMap)
            {
                foreach (var itf in pair.Value)
                {
                    itf.Dispose();
                }
            }
            tempMap.Clear();
        }

        /// <summary>
        /// Removes the tag before disposing, for the same reason. For an unknown tag it returns
        /// false and disposes nothing.
        /// </summary>
        public static bool DisposeAllByTag(string tag)
        {
            LinkedList<IDisposable> itfList;
            if (Map.TryGetValue(tag, out itfList) == true)
            {
                Map.Remove(tag);
                foreach (var itf in itfList)
                {
                    itf.Dispose();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 객체를 공유하고 있지 않은 경우 사용
        /// </summary>
        public static void Reset()
        {
            // Drops every registration without calling Dispose.
            Map = new Dictionary<string, LinkedList<IDisposable>>();
        }
    }

}
