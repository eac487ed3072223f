/*
 * Wraps a BindingList so that songs added or removed through AddSong and RemoveSong raise
 * list-change notifications to anything bound to InnerList.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PlayList
{
    class PlayList<T>
    {
        private BindingList<T> _innerlist;

        public PlayList()
        {
            _innerlist = new BindingList<T>();
        }
        /// <summary>
        /// Copies each item of the sequence in order, so later changes to the sequence are not seen
        /// here.
        /// </summary>
        public PlayList(IEnumerable<T> collection)
        {
            _innerlist = new BindingList<T>();
            foreach (var item in collection)
            {
                _innerlist.Add(item);
            }
        }

        public BindingList<T> InnerList
        {
            get { return _innerlist; }
        }

        public void AddSong(T song)
        {
            _innerlist.Add(song);
            
        }
        public void RemoveSong(int index)
        {
            _innerlist.RemoveAt(index);
        }
        public void RemoveSong(T song)
        {
            // Removes only the first equal item, and a song not in the list is ignored.
            _innerlist.Remove(song);
            _innerlist.OrderBy(s => s.GetHashCode());
            
        }
    }
}
