/*
 * Wraps one media file with its TagLib tag data and gives it a display string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TagLib;
using File = TagLib.File;

namespace MP3Player
{
    class Song
    {
        private TagLib.File taglibInstance;

        private string _filename;

        public Song(string filename)
        {
            taglibInstance = TagLib.File.Create(filename);
            _filename = filename;
        }

        public string Filename { get { return _filename; } }

        public override string ToString()
        {
            string result = taglibInstance.Tag.Track + ": " + taglibInstance.Tag.Album + " - " + taglibInstance.Tag.Title;
            // With no title tag, the string falls back to the last backslash-separated part of the
            // path, which the stack pops first; for example C:\Music\a.mp3 gives a.mp3.
            return string.IsNullOrEmpty(taglibInstance.Tag.Title) ? new Stack<string>(this.Filename.Split('\\')).Pop() : result;
        }
    }
}
