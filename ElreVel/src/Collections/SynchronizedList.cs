using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElreVel.Collections
{
    /// <summary>
    /// An observable list kept in step with a source list whose items it wraps.
    /// </summary>
    public class SynchronizedList<TItem> : ObservableCollection<TItem>
    {
        /// <summary>
        /// Adds an item for each source item that is new, keeps the items whose source is still
        /// there and removes those whose source is gone.
        /// </summary>
        /// <param name="source">The list to follow</param>
        /// <param name="create">Makes an item for a new source item</param>
        /// <param name="key">Gives the source item an item stands for</param>
        public void CopyChanges<TSource>(IEnumerable<TSource> source, Func<TSource, TItem> create, Func<TItem, TSource> key)
        {
            var sourceItems = source.ToList();
            foreach (var item in this.Where(i => !sourceItems.Contains(key(i))).ToList())
            {
                Remove(item);
            }

            var kept = this.Select(key).ToList();
            foreach (var sourceItem in sourceItems.Where(s => !kept.Contains(s)))
            {
                Add(create(sourceItem));
            }
        }
    }
}
