/*
 * Base read-only collection of items with an Id and Name. Derived classes supply LoadData, and
 * callers look items up, replace matching entries, reorder and remove them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebCore.Utils;

namespace WebCore.CollectionHelper
{
    public abstract class AbstractBaseColl<T> : ReadOnlyCollectionBase where T : class, ICommonClass, new()
    {
        protected abstract void LoadData();

        /// <summary>
        /// Builds a new list on each access, so changing the returned list does not change the
        /// collection.
        /// </summary>
        public List<T> List => InnerList.Cast<T>().ToList();

        public T this[int id] => List.First(x => x.Id == id);

        /// <summary>
        /// An empty collection yields a fresh T. Otherwise a name that is not found yields null.
        /// </summary>
        public T this[string name] => InnerList.Count == 0 ? new T() : List.FirstOrDefault(x => x.Name.Equals(name));

        public T GetItemByIndex(int index) => List[index];

        public void Add(T item)
        {
            // Any matching item is removed first, so the new item replaces it and goes to the end.
            T match = List.FirstOrDefault(x => Matches(x, item));
            if (match != null)
            {
                InnerList.Remove(match);
            }

            InnerList.Add(item);
        }

        /// <summary>
        /// Unlike Add(T), this appends without removing matching items.
        /// </summary>
        public void Add(IEnumerable<T> items) => InnerList.AddRange(items.ToArray());

        public bool Exists(T item) => InnerList.Cast<T>().Any(x => Matches(x, item));

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so Ids only count when the stored Id is positive. Two
        /// items that both have Id 0 match only by Name.
        /// </summary>
        private static bool Matches(T stored, T item) => stored.Id > 0 && stored.Id.Equals(item.Id) || stored.Name.Equals(item.Name);

        public void Clear() => InnerList.Clear();

        public void Move(T item, int position)
        {
            InnerList.Remove(item);
            InnerList.Insert(position, item);
        }

        public void Swap(int source, int destination)
        {
            var sourceItem = InnerList[source];
            InnerList[source] = InnerList[destination];
            InnerList[destination] = sourceItem;
        }

        public void Remove(int value) => InnerList.Remove(List.First(x => x.Id == value));

        public void Remove(string value) => InnerList.Remove(List.First(x => x.Name.Equals(value)));

        public void RemoveByIndex(int index) => InnerList.RemoveAt(index);
    }
}
