/*
 * Tests the MP3 playlist against real files in a fresh temporary folder. xUnit makes a new
 * instance for each test, so each test gets its own folder, and Dispose deletes it with its
 * contents. Mp3 writes three frame headers into otherwise zeroed 417-byte blocks and then tags the
 * file, so the playlist reads genuine tags.
 */
using System;
using System.IO;
using Xunit;

public class PlayListTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public PlayListTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    // Three silent MPEG-1 layer III frames (128 kbit/s, 44.1 kHz), tagged with TagLib.
    string Mp3(string name, string album, string title, uint track)
    {
        string path = Path.Combine(folder, name);
        var frames = new byte[3 * 417];
        for (int i = 0; i < frames.Length; i += 417)
        {
            frames[i] = 0xFF; frames[i + 1] = 0xFB; frames[i + 2] = 0x90;
        }
        File.WriteAllBytes(path, frames);
        using (var file = TagLib.File.Create(path))
        {
            file.Tag.Album = album;
            file.Tag.Title = title;
            file.Tag.Track = track;
            file.Save();
        }
        return path;
    }

    [Fact]
    public void AddSong_ReadsTagsOrFallsBackToTheFileNameAndRefusesNonAudio()
    {
        var list = new MP3Player.PlayList();
        list.AddSong(Mp3("one.mp3", "Album", "Title", 3));
        Assert.Equal("3: Album - Title", list.Item(0).ToString());

        Mp3("untitled.mp3", "Album", "", 4);
        string notes = Path.Combine(folder, "notes.txt");
        File.WriteAllText(notes, "no audio here");
        string before = Environment.CurrentDirectory;
        // untitled.mp3 has an empty title and is added by a path relative to the working
        // directory. The directory is switched only for this call and restored in finally, and the
        // entry then falls back to showing the file name.
        Environment.CurrentDirectory = folder;
        try
        {
            list.AddSong("untitled.mp3");
        }
        finally
        {
            Environment.CurrentDirectory = before;
        }
        Assert.Equal("untitled.mp3", list.Item(1).ToString());

        // A text file makes AddSong throw, and the count stays at two, so a failed add leaves the
        // list unchanged.
        Assert.ThrowsAny<Exception>(() => list.AddSong(notes));
        Assert.Equal(2, list.InnerList.Count);

        var first = list.Item(0);
        list.RemoveSong(first);
        // The second removal finds nothing and is ignored rather than throwing.
        list.RemoveSong(first);
        Assert.Equal("untitled.mp3", list.Item(0).Filename);
        list.RemoveSong(0);
        Assert.Empty(list.InnerList);
        // AddSong also accepts an existing song object, and Clear then empties the list.
        list.AddSong(first);
        list.Clear();
        Assert.Empty(list.InnerList);
    }

    [Fact]
    public void GenericPlayList_AddsAndRemovesByIndexOrItemIgnoringAbsentOnes()
    {
        // Seeded with a, b. Adding c and then b again gives a, b, c, b. Removing index 0 leaves b,
        // c, b, removing "b" drops only the first b, and the absent item is ignored, leaving c, b.
        // Index 2 is then past the end and throws.
        var list = new PlayList.PlayList<string>(new[] { "a", "b" });
        list.AddSong("c");
        list.AddSong("b");
        list.RemoveSong(0);
        list.RemoveSong("b");
        list.RemoveSong("absent");
        Assert.Equal(new[] { "c", "b" }, list.InnerList);
        Assert.Throws<ArgumentOutOfRangeException>(() => list.RemoveSong(2));
    }
}
