/*
 * Keeps an ordered list of songs in a BindingList, so controls bound to InnerList see additions,
 * removals and clears as they happen.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MP3Player
{
    class PlayList
    {
        private BindingList<Song> _innerlist;

        public PlayList()
        {
            _innerlist = new BindingList<Song>();
        }

        public PlayList(IEnumerable<Song> collection)
        {
            _innerlist = new BindingList<Song>();
            foreach (var i in collection)
            {
                _innerlist.Add(i);
            }
        }

        public BindingList<Song> InnerList { get { return _innerlist; } }

        public void AddSong(Song song)
        {
            _innerlist.Add(song);
        }

        public void AddSong(string song)
        {
            // Building a Song from the path reads the file's tags immediately.
            _innerlist.Add(new Song(song));
        }

        public void RemoveSong(int index)
        {
            _innerlist.RemoveAt(index);
        }

        public void Clear()
        {
            _innerlist.Clear();
        }

        public Song Item(int index)
        {
            // An index outside the list throws rather than returning null.
            return _innerlist.ElementAt(index);
        }

        public void RemoveSong(Song song)
        {
            // Song does not override equality, so only the same instance matches. The first match
            // is removed, and a missing song is ignored.
            _innerlist.Remove(song);
        }
    }
}
