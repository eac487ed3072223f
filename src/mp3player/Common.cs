/*
 * Holds the player's shared state in static fields, plus the routines that act on it. DropCheck
 * classifies a dropped folder, .mp3 file or .mfld list file and sets SelectPath, TargetPath and
 * TargetFolder. musicListSet1 (folder scan) or musicListSet2 (list file) then fills MusicList
 * through musicListItem. The sort routines reorder that list and call ListIndex_reset to find the
 * current song again by CurlentPath, while NextCheck steps ListIndex for playback. TimeTable_Set
 * turns time markers in a text file into flagTBL and comboTBL, which SilenceCheck reads together
 * with the two Mp3FileReader fields when searching for a quiet gap. The remaining methods draw
 * rectangles, drive the default device's master volume, and copy, move or delete an mp3 together
 * with its same-named .txt file.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using mp3player;

namespace mp3player
{
    /// <summary>
    /// Every member is static, so the list and playback methods below pass data to each other
    /// through these fields rather than through parameters and return values.
    /// </summary>
    public class Common
    {
        public static string strVer = "Ver 2.5.0";
        public static bool testSW = false;
        public static string testMsg = "";
        public static int testCnt = 0;

        public static string PGMPath = "";
        /// <summary>
        /// DropCheck appends this name to a dropped folder path, so that Path.GetDirectoryName
        /// later gives back that folder itself.
        /// </summary>
        public static string DummyMp3 = "フォルダー指定";
        public static string DropPath = "";
        /// <summary>
        /// Set by DropCheck: 1 for a folder or for a .mp3 path that does not exist, 2 for an
        /// existing .mp3 file, 3 for a .mfld list naming at least one existing .mp3, and 0
        /// otherwise.
        /// </summary>
        public static int DropType = 0;
        /// <summary>
        /// Folder scanned recursively by musicListSet1.
        /// </summary>
        public static string TargetPath = "";
        public static string TargetFolder = "";
        /// <summary>
        /// File dropped or chosen; musicListSet2 reads it as a list of mp3 paths.
        /// </summary>
        public static string SelectPath = "";
        /// <summary>
        /// Path of the song that should stay selected. ListIndex_reset looks it up after every
        /// reorder, and NextCheck leaves it empty when it lands on a deleted entry.
        /// </summary>
        public static string CurlentPath = "";
        public static string TextPath = "";
        /// <summary>
        /// Counts only files accepted by musicListItem and supplies each new entry's Track number.
        /// </summary>
        public static int MusicCount = 0;
        public static Queue<string> dirQ;
        public static List<Music> MusicList = new List<Music>();
        /// <summary>
        /// One playlist entry. Track is its 1-based position in path order or list-file order, Txt
        /// holds a marker when a same-named .txt exists, and DelSW flags an entry whose file was
        /// moved or deleted.
        /// </summary>
        public class Music
        {
            public string Path;
            public bool DelSW;
            public string Title;
            /// <summary>
            /// Title1 and Title2 are filled by TitleEdit and used as sort keys by MusicList_Sort2
            /// and MusicList_Sort3.
            /// </summary>
            public string Title1;
            public string Title2;
            public TimeSpan Time;
            public uint Track;
            public string Txt;
        }
        /// <summary>
        /// Index of the current entry; NextCheck keeps it within 0 to Count - 1 by wrapping around.
        /// </summary>
        public static int ListIndex = 0;
        public static int OldIndex = 0;
        public static int MusicStatus = 0;
        /// <summary>
        /// Supplies the playback position. MakeAudioPeek and SilenceCheck convert its CurrentTime
        /// to a byte offset, then read samples from volreader at that offset.
        /// </summary>
        public static Mp3FileReader mp3reader;
        /// <summary>
        /// Read by NextCheck: 0 and 2 step forward, 1 steps backward, and any other value leaves
        /// ListIndex unchanged.
        /// </summary>
        public static int ForwardSW = 0;
        public static int SortSW = 0;
        public static int TextSW = 0;
        public static int form2Close = 0;
        public static Mp3Player.Form2 form2;
        public static WaveOutEvent OutputDevice = new WaveOutEvent();
        /// <summary>
        /// WFABPS is the byte rate SilenceCheck uses to convert seconds to byte offsets and back.
        /// WFBA is the byte step per sample frame in both scanning loops.
        /// </summary>
        public static int WFABPS = 0;
        public static int WFBA = 0;
        /// <summary>
        /// Length in seconds. TimeTable_Set drops markers at or past it and appends it as the
        /// closing flag.
        /// </summary>
        public static int Duration = 0;
        public static int currentTime = 0;
        /// <summary>
        /// Second found by SilenceCheck, or -1 when none was found.
        /// </summary>
        public static int jumpTime = 0;
        /// <summary>
        /// Index into comboTBL whose fEnd bounds the SilenceCheck window when flagSW is 2.
        /// </summary>
        public static int FoldIdx = 0;
        /// <summary>
        /// Set by TimeTable_Set to 1 for a single selectable marker or 2 for several; left
        /// unchanged when there are none.
        /// </summary>
        public static int flagSW = 0;
        public static bool flagShuffle = false;
        public static bool autoShuffle = false;
        public static int flagStart = 0;
        public static int flagEnd = 0;
        public static List<Flag> flagTBL;
        /// <summary>
        /// One time marker. fTime and fEnd are seconds, with fEnd being the next marker's time.
        /// fTitle is the text after '_', and fItem is the display label built by TimeTable_Set.
        /// </summary>
        public class Flag
        {
            public int fTime;
            public int fEnd;
            public string fItem;
            public string fTitle;
        }
        public static List<Flag> comboTBL;
        /// <summary>
        /// Volume from 0 to 100 exchanged with SetMasterVolume; MuteSW becomes 1 after a report of
        /// a muted device.
        /// </summary>
        public static uint SetVolume = 0;
        public static int MuteSW = 0;
        public static int VolAmp = 0;
        public static Mp3FileReader volreader;
        public static int MouseSW = 0;
        /// <summary>
        /// Peak levels from 0 to 100 written by MakeAudioPeek.
        /// </summary>
        public static int volumeL = 0;
        public static int volumeR = 0;


        /// <summary>
        /// Parallel to delTVal by position, 14 entries each.
        /// </summary>
        public static string[] delTItm = { "なし", "空白", "ﾏｲﾅｽ", "ﾌﾟﾗｽ", "等号", "井", "下線",
                "ｶﾝﾏ", "ﾄﾞｯﾄ", "（", "）", " [", " ]", "入力" };
        public static string[] delTVal = { "X", " ", "-", "+", "=", "#", "_",
                ",", ".", "(", ")", "[", "]", "" };
        /// <summary>
        /// A zero index switches off the matching TitleEdit step, and the Cha field holds the
        /// separator that step searches for.
        /// </summary>
        public static int del1Idx = 0;
        public static string del1Cha = "";
        public static int del2Idx = 0;
        public static string del2Cha = "";
        public static int del3Idx = 0;
        public static string del3Cha = "";

        public static Point pointSV = new Point(0, 0);
        public static int topSV = 1;
        public static bool sleepSW = false;
        public static DateTime lastTime = new DateTime();
        public static TimeSpan stopTime = new TimeSpan();
        /// <summary>
        /// stopItem and sleepVal are parallel by position, 7 entries each, and the first span is
        /// zero.
        /// </summary>
        public static string[] stopItem = new string[] { "スリープ", "１５分後",
            "３０分後", "４５分後", "１時間後", "２時間後", "３時間後" };
        public static TimeSpan[] sleepVal = new TimeSpan []
                      { new TimeSpan(0, 0, 0), new TimeSpan(0, 15, 0),
                        new TimeSpan(0, 30, 0), new TimeSpan(0, 45, 0),
                       new TimeSpan(1, 0, 0), new TimeSpan(2, 0, 0), new TimeSpan(3, 0, 0) };
        /// <summary>
        /// jumpVal holds seconds, from 15 to 600, and pairs by position with jumpItem, 8 entries
        /// each.
        /// </summary>
        public static string[] jumpItem = new string[] { "15秒","30秒","45秒",
            " 1分"," 2分"," 3分"," 5分","10分" };
        public static int[] jumpVal = new int[] { 15,30,45,
            60,120,180,300,600 };

        public static int copyMode = 1;
        public static int AutoTextSW = 1;
        public static int AutoFlagSW = 1;
        /// <summary>
        /// File the option routines act on. Each routine copies it into fromMp3, and getOutPath
        /// fills toMp3.
        /// </summary>
        public static string copyPath = "";
        public static string fromMp3 = "";
        public static string toMp3 = "";

        /// <summary>
        /// Classifies DropPath and, unless the drop is rejected, sets SelectPath, TargetPath and
        /// TargetFolder from it. A rejected drop returns early and leaves those three fields
        /// unchanged.
        /// </summary>
        public static void DropCheck()
        {
            int fCount = 0;
            string strLine = "";
            StringBuilder strSB = new StringBuilder();

            DropType = 0;
            if (System.IO.Directory.Exists(DropPath))
            {
                // Appending the placeholder lets the shared code below treat a folder like a file
                // inside it. For example, folder Music becomes Music/<placeholder>, and
                // GetDirectoryName then yields Music as TargetPath.
                DropPath = DropPath + "/" + DummyMp3;
                DropType = 1;
            }
            else
            {
                if (Path.GetExtension(DropPath).Equals(".mp3", StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(DropPath))
                    {
                        DropType = 2;
                    }
                    else
                    {
                        // A .mp3 path that does not exist is handled like a folder drop, so its
                        // directory is searched instead.
                        DropType = 1;
                    }
                }
                else
                {
                    if (Path.GetExtension(DropPath).Equals(".mfld", StringComparison.OrdinalIgnoreCase))
                    {
                        fCount = 0;
                        strLine = "";
                        // Only one usable line is needed. A usable line contains .mp3 and, after
                        // trimming and removing double quotes, ends in .mp3 and names an existing
                        // file; the loop stops at the first such line.
                        using (StreamReader sr = new StreamReader(DropPath))
                        {
                            while ((strLine = sr.ReadLine()) != null)
                            {
                                if (strLine.IndexOf(".mp3", StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    strLine = strLine.Trim();
                                    strLine = strLine.Replace("\"", "");
                                    if (Path.GetExtension(strLine).Equals(".mp3", StringComparison.OrdinalIgnoreCase) &&
                                        File.Exists(strLine))
                                    {
                                        fCount++;
                                        break;
                                    }
                                }
                            }
                        }
                        // A list with no usable line clears DropPath and leaves DropType at 0.
                        if (fCount == 0)
                        {
                            MessageBox.Show("mp3ファイルが在りません(*1)");
                            DropPath = "";
                            return;
                        }
                        DropType = 3;
                    }
                }
            }
            if (DropType == 1)
            {
                // Searches subfolders too, so a single .mp3 anywhere below the folder is enough.
                if (Directory.GetFiles(Path.GetDirectoryName(DropPath), "*.mp3",
                                SearchOption.AllDirectories).Length == 0)
                {
                    MessageBox.Show("mp3ファイルが在りません(*2)");
                    DropType = 0;
                    return;
                }
            }
            // For any other extension DropType stays 0, yet these fields are still assigned.
            SelectPath = DropPath;
            TargetPath = Path.GetDirectoryName(SelectPath);
            // A list file names the playlist after itself, so Best.mfld gives Best; otherwise
            // TargetFolder is the last folder name of TargetPath.
            if (DropType == 3)
            {
                TargetFolder = Path.GetFileNameWithoutExtension(SelectPath);
            }
            else
            {
                TargetFolder = Path.GetFileName(TargetPath);
            }
        }
        /// <summary>
        /// Rebuilds MusicList from every .mp3 under TargetPath, including subfolders. It stops with
        /// a message once 300 entries are accepted, then sorts by path, which renumbers Track and
        /// reselects CurlentPath.
        /// </summary>
        public static void musicListSet1()
        {
            MusicList = new List<Music>();
            MusicCount = 0;
            foreach (var mp3path in Directory.GetFiles(TargetPath, "*.mp3",
                        SearchOption.AllDirectories))
            {
                if (MusicCount == 300)
                {
                    MessageBox.Show("300曲以上は収録出来ません。");
                    break;
                }
                musicListItem(mp3path);
            }
            MusicList_SortX();
        }
        /// <summary>
        /// Rebuilds MusicList from the list file at SelectPath, applying DropCheck's line filter to
        /// every line. Entries keep the file's order and Track follows it; there is no 300-entry
        /// cap, no sort, and no call to ListIndex_reset.
        /// </summary>
        public static void musicListSet2()
        {
            MusicList = new List<Music>();
            MusicCount = 0;
            string strLine = "";
            StringBuilder strSB = new StringBuilder();
            using (StreamReader sr = new StreamReader(SelectPath))
            {
                while ((strLine = sr.ReadLine()) != null)
                {
                    if (strLine.IndexOf(".mp3", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        strLine = strLine.Trim();
                        strLine = strLine.Replace("\"", "");
                        if (Path.GetExtension(strLine).Equals(".mp3", StringComparison.OrdinalIgnoreCase) &&
                            File.Exists(strLine))
                        {
                            musicListItem(strLine);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends one entry for mp3path, reading a file detail through the Shell.Application COM
        /// object via late binding. An empty detail shows a message and adds nothing, so MusicCount
        /// and the Track numbers stay contiguous.
        /// </summary>
        public static void musicListItem(string mp3path)
        {
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
            Shell32.Folder f1 = shell.NameSpace(Path.GetDirectoryName(mp3path));
            Shell32.FolderItem fi1 = f1.ParseName(Path.GetFileName(mp3path));
            string strval = f1.GetDetailsOf(fi1, 27);
            if (strval == "")
            {
                MessageBox.Show("Mp3ファイルが壊れています。\n" + mp3path);
            }
            else
            {
                Music wkm = new Music();
                wkm.Path = mp3path;
                wkm.Title = Path.GetFileNameWithoutExtension(mp3path);
                wkm.DelSW = false;
                wkm.Title1 = "";
                wkm.Title2 = "";
                wkm.Track = (uint)MusicCount + 1;
                // The detail text becomes the entry's Time. TimeSpan.Parse throws on text it
                // cannot read as a time, and nothing here catches that.
                wkm.Time = TimeSpan.Parse(strval);
                // The companion text file is the path up to the last dot plus .txt, so a/song.mp3
                // checks a/song.txt; its presence only sets the marker.
                int tIdx = mp3path.LastIndexOf(".");
                if (File.Exists(mp3path.Substring(0, tIdx) + ".txt"))
                {
                    wkm.Txt = "♦";
                }
                else
                {
                    wkm.Txt = "";
                }
                MusicList.Add(wkm);
                MusicCount++;
            }
        }
        /// <summary>
        /// Reads TextPath for markers written as [m:ss] or [h:mm:ss], each optionally followed by
        /// _title. It builds flagTBL sorted by time, with a 0-second head and a Duration tail, then
        /// derives comboTBL and flagSW from the markers that can be chosen.
        /// </summary>
        public static void TimeTable_Set()
        {
            string wkLine, wkText;
            string[] wkArry;
            string[] wkArry2;
            int wkCount, wkTime;
            ushort wkH, wkM, wkS;
            Flag wkflg;
            bool reSW;
            bool e00sw;

            flagTBL = new List<Flag>();
            Flag wflg1 = new Flag();
            wflg1.fTime = 0;
            wflg1.fTitle = "";
            flagTBL.Add(wflg1);
            e00sw = false;
            int c = 100;
            System.IO.StreamReader reader = new System.IO.StreamReader(TextPath);
            while ((wkLine = reader.ReadLine()) != null)
            {
                // Splitting on '[' lets one line hold several markers; a line without '[' yields
                // one part and is skipped. For [1:30]_Intro the parts are an empty string and
                // 1:30]_Intro.
                wkArry = wkLine.Split('[');
                if (wkArry.Length > 1)
                {
                    for (wkCount = 0; wkCount < wkArry.Length; wkCount++)
                    {
                        wkTime = 0;
                        wkText = "";
                        wkH = 0; wkM = 0; wkS = 0;
                        // Splitting on ']' separates the time from the rest, so 1:30]_Intro gives
                        // 1:30 and _Intro.
                        wkArry2 = wkArry[wkCount].Split(']');
                        if (wkArry2.Length == 0) continue;
                        // Times shorter than four characters, such as 1:5, are ignored.
                        if (wkArry2[0].Length < 4) continue;
                        string[] aryT = wkArry2[0].Split(':');
                        if (aryT.Length == 3)
                        {
                            if (!ushort.TryParse(aryT[0], out wkH))continue;
                            if (!ushort.TryParse(aryT[1], out wkM)) continue;
                            if (!ushort.TryParse(aryT[2], out wkS)) continue;
                            // Seconds must be 0 to 59, while hours and minutes may be any ushort
                            // value; [1:02:03] gives 3723 s.
                            if(wkS>=60) continue;
                            wkTime = wkH * 60 * 60 + wkM * 60 + wkS;
                        }
                        else
                        {
                            // A two-part time is minutes and seconds, so [1:30] gives 90 s; any
                            // other number of parts is skipped.
                            if (aryT.Length !=2)continue;
                            if (!ushort.TryParse(aryT[0], out wkM)) continue;
                            if (!ushort.TryParse(aryT[1], out wkS)) continue;
                            if(wkS>=60) continue;
                            wkTime = wkM * 60 + wkS;
                        }
                        // Markers at or past Duration are dropped, because the closing flag sits
                        // at Duration.
                        if (wkTime < Duration)
                        {
                            // Only text that starts with '_' right after ']' becomes a title,
                            // without the underscore. Both [1:30] Intro and a lone '_' give no
                            // title.
                            if (wkArry2.Length > 1 && wkArry2[1].Length > 1 && wkArry2[1].Substring(0, 1) == "_")
                            {
                                wkText = wkArry2[1].Substring(1).Trim();
                            }
                            // The first 0-second marker titles the fixed head entry and sets
                            // e00sw, which later makes that head selectable. Later 0-second
                            // markers reach the duplicate check and are dropped.
                            if (wkTime == 0 && !e00sw)
                            {
                                e00sw = true;
                                flagTBL[0].fTitle = wkText;
                            }
                            else
                            {
                                // A marker whose time already exists is dropped, so the first
                                // title for a given time wins.
                                reSW = false;
                                foreach (Flag f in flagTBL)
                                {
                                    if (f.fTime == wkTime)
                                    {
                                        reSW = true;
                                        break;
                                    }
                                }
                                if (!reSW)
                                {
                                    Flag wkf = new Flag();
                                    wkf.fTime = wkTime;
                                    wkf.fTitle = wkText;
                                    flagTBL.Add(wkf);
                                }
                            }
                        }
                    }
                }
            }
            reader.Close();
            // The closing flag gives the last real marker an end time of Duration.
            Flag wkend = new Flag();
            wkend.fTime = Duration;
            wkend.fTitle = "";
            flagTBL.Add(wkend);
            wkflg = new Flag();
            // Exchange sort by fTime. Because duplicate times were removed, the 0-second head
            // stays first.
            for (int i = 0; i < flagTBL.Count; i++)
            {
                for (int j = i + 1; j < flagTBL.Count; j++)
                {
                    if (flagTBL[i].fTime > flagTBL[j].fTime)
                    {
                        wkflg = flagTBL[i];
                        flagTBL[i] = flagTBL[j];
                        flagTBL[j] = wkflg;
                    }
                }
            }
            comboTBL = new List<Flag>();
            // Stops one short of the closing flag, so that flag never gets a label and is never
            // selectable.
            for (int i = 0; i < flagTBL.Count - 1; i++)
            {
                // The label is minutes right-aligned in three characters, seconds as two digits,
                // and a two-digit number. For example, fTime 90 at i = 1 without e00sw gives "
                // 1:30/01".
                wkTime = (int)Math.Floor((double)flagTBL[i].fTime / 60);
                wkText = "  " + wkTime.ToString();
                wkText = wkText.Substring(wkText.Length - 3);
                wkH = (ushort)(flagTBL[i].fTime - wkTime * 60);
                wkLine = "0" + wkH.ToString();
                wkLine = wkLine.Substring(wkLine.Length - 2);
                // The number is shifted by one when the head is selectable, so the first
                // selectable entry is always 01.
                wkCount = i;
                if (e00sw == true)
                {
                    wkCount = i + 1;
                }
            
                string wkNum = "0" + wkCount.ToString();
                wkNum = wkNum.Substring(wkNum.Length - 2);
                flagTBL[i].fItem = wkText + ":" + wkLine + "/" + wkNum;
                // fEnd is the next marker's time, so each entry spans up to where the next one
                // begins.
                flagTBL[i].fEnd = flagTBL[i + 1].fTime;
                // The == is evaluated before &, so this reads e00sw & (i == 0): the head joins
                // comboTBL only when the file had a 0-second marker.
                if (i > 0 || e00sw &i==0)
                {
                    comboTBL.Add(flagTBL[i]);
                }
            }
            // With no selectable markers, flagSW keeps its previous value.
            c = comboTBL.Count;
            if (c == 1) flagSW = 1;
            if (c > 1) flagSW = 2;

        }
        /// <summary>
        /// Moves ListIndex one step in the ForwardSW direction with wraparound, so with 5 entries
        /// forward from 4 gives 0 and backward from 0 gives 4. CurlentPath is set to that entry's
        /// path, or left empty if the entry is marked deleted; an empty list changes nothing.
        /// </summary>
        public static void NextCheck()
        {

            if (MusicList.Count == 0) return;
            CurlentPath = "";
            switch (ForwardSW)
            {
                case 0:
                case 2:
                    ListIndex++;
                    if (ListIndex == MusicList.Count)
                    {
                        ListIndex = 0;
                    }
                    break;
                case 1:
                    ListIndex--;
                    if (ListIndex == -1)
                    {
                        ListIndex = MusicList.Count - 1;
                    }
                    break;
            }
            if (MusicList[ListIndex].DelSW == false)
            {
                CurlentPath = MusicList[ListIndex].Path;
            }
        }
        /// <summary>
        /// Exchange sort by path using string.CompareTo, numbering Track as each position is
        /// settled. Track therefore records path order, which MusicList_Sort0 can restore later;
        /// the method ends by reselecting CurlentPath.
        /// </summary>
        public static void MusicList_SortX()
        {
            Music wkm = new Music();
            for (int i = 0; i < MusicList.Count; i++)
            {
                for (int j = i + 1; j < MusicList.Count; j++)
                {
                    if (MusicList[i].Path.CompareTo(MusicList[j].Path) > 0)
                    {
                        wkm = MusicList[i];
                        MusicList[i] = MusicList[j];
                        MusicList[j] = wkm;
                    }
                }
                // After the inner loop, position i holds the smallest remaining path, so i + 1 is
                // its final rank.
                MusicList[i].Track = (uint)i + 1;
            }
            ListIndex_reset();
        }
        /// <summary>
        /// Restores the order recorded in Track by MusicList_SortX or the loaders, without changing
        /// any Track value.
        /// </summary>
        public static void MusicList_Sort0()
        {
            Music wkm = new Music();
            for (int i = 0; i < MusicList.Count; i++)
            {
                for (int j = i + 1; j < MusicList.Count; j++)
                {
                    if (MusicList[i].Track > MusicList[j].Track)
                    {
                        wkm = MusicList[i];
                        MusicList[i] = MusicList[j];
                        MusicList[j] = wkm;
                    }
                }
            }
            ListIndex_reset();
        }
        /// <summary>
        /// Swaps each position with a randomly drawn one. Track values travel with their entries,
        /// so MusicList_Sort0 can undo the shuffle.
        /// </summary>
        public static void MusicList_Sort1()
        {
            Music wkm = new Music();
            Random ran = new Random();
            for (int i = 0; i < MusicList.Count; i++)
            {
                int j = ran.Next(MusicList.Count);
                if (i != j)
                {
                    wkm = MusicList[i];
                    MusicList[i] = MusicList[j];
                    MusicList[j] = wkm;
                }
            }
            ListIndex_reset();
        }
        /// <summary>
        /// Sorts by Title1, with Track as the tie-break.
        /// </summary>
        public static void MusicList_Sort2()
        {
            Music wkm = new Music();
            for (int i = 0; i < MusicList.Count; i++)
            {
                for (int j = i + 1; j < MusicList.Count; j++)
                {
                    // Adding 10000 gives Track a five-digit text, so text comparison follows
                    // numeric order. Track 2 becomes 10002 and track 10 becomes 10010, whereas
                    // bare 2 and 10 would compare with 10 first.
                    string wk1 = MusicList[i].Title1 + (MusicList[i].Track + 10000).ToString();
                    string wk2 = MusicList[j].Title1 + (MusicList[j].Track + 10000).ToString();
                    if (wk1.CompareTo(wk2) > 0)
                    {
                        wkm = MusicList[i];
                        MusicList[i] = MusicList[j];
                        MusicList[j] = wkm;
                    }
                }
            }
            ListIndex_reset();
        }
        /// <summary>
        /// Same as MusicList_Sort2 but keyed on Title2.
        /// </summary>
        public static void MusicList_Sort3()
        {
            Music wkm = new Music();
            for (int i = 0; i < MusicList.Count; i++)
            {
                for (int j = i + 1; j < MusicList.Count; j++)
                {
                    string wk1 = MusicList[i].Title2 + (MusicList[i].Track + 10000).ToString();
                    string wk2 = MusicList[j].Title2 + (MusicList[j].Track + 10000).ToString();
                    if (wk1.CompareTo(wk2) > 0)
                    {
                        wkm = MusicList[i];
                        MusicList[i] = MusicList[j];
                        MusicList[j] = wkm;
                    }
                }
            }
            ListIndex_reset();
        }
        /// <summary>
        /// Recomputes Title1 and Title2 for every entry from Title, using up to three separator
        /// steps. Each step works on the text left by the previous one, and entries where no step
        /// runs keep both fields empty.
        /// </summary>
        public static void TitleEdit()
        {
            int index1;
            string strTitle, strTitle1, strTitle2;
            for (int i = 0; i < MusicList.Count; i++)
            {
                MusicList[i].Title1 = "";
                MusicList[i].Title2 = "";
                strTitle = MusicList[i].Title;
                strTitle = strTitle.Trim();
                // Step 1 drops everything up to and including the first del1Cha, so 01-Song with
                // '-' becomes Song. Without the separator, Title1 becomes the whole trimmed title.
                if (del1Idx != 0)
                {
                    index1 = strTitle.IndexOf(del1Cha);
                    if (index1 >= 0)
                    {
                        strTitle2 = strTitle.Substring(index1 + 1).Trim();
                        MusicList[i].Title1 = strTitle2;
                        strTitle = strTitle2;
                    }
                    else
                    {
                        MusicList[i].Title1 = strTitle;
                    }
                }
                // Step 2 drops everything from the last del2Cha onward, so Song (live) with '('
                // becomes Song. A separator at position 0 is not used, so the text is never cut to
                // nothing.
                if (del2Idx != 0)
                {
                    index1 = strTitle.LastIndexOf(del2Cha);
                    if (index1 > 0)
                    {
                        strTitle1 = strTitle.Substring(0, index1).Trim();
                        MusicList[i].Title1 = strTitle1;
                        strTitle = strTitle1;
                    }
                    else
                    {
                        MusicList[i].Title1 = strTitle;
                    }
                }
                // Step 3 splits at the last del3Cha into Title1 and Title2, so Artist_Song with
                // '_' gives Artist and Song. When the separator is absent or first, both fields
                // keep what the earlier steps set.
                if (del3Idx != 0)
                {
                    index1 = strTitle.LastIndexOf(del3Cha);
                    if (index1 > 0)
                    {
                        strTitle1 = strTitle.Substring(0, index1).Trim();
                        strTitle2 = strTitle.Substring(index1 + 1).Trim();
                        MusicList[i].Title1 = strTitle1;
                        MusicList[i].Title2 = strTitle2;
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the current song selected after a reorder. ListIndex and OldIndex move to the
        /// entry whose path equals CurlentPath; without a match they go to 0 and CurlentPath takes
        /// the first entry's path.
        /// </summary>
        public static void ListIndex_reset()
        {
            OldIndex = 0;
            for (int i = 0; i < MusicList.Count; i++)
            {
                if (MusicList[i].Path == CurlentPath)
                {
                    OldIndex = i;
                    ListIndex = i;
                    return;
                }
            }
            OldIndex = 0; ListIndex = 0;
            if (MusicList.Count > 0)
            {
                CurlentPath = MusicList[0].Path;
            }
        }
        /// <summary>
        /// Returns false with a message when MusicList is empty.
        /// </summary>
        public static bool ListSetCheck()
        {
            if (MusicList.Count == 0)
            {
                MessageBox.Show("「フォルダー選択」から初めて下さい。");
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Sets volumeL and volumeR to the peak level, 0 to 100, of a 50 ms window read from
        /// volreader at the offset matching mp3reader's current time. Where the window would pass
        /// volreader's length, it returns early and the previous levels remain.
        /// </summary>
        public static void MakeAudioPeek()
        {
            int peekMsec = 50;
            int peekLen;
            long elapsTime, ptr;
            byte[] buffer;
            elapsTime = (long)mp3reader.CurrentTime.TotalMilliseconds;
            // Time in ms times the byte rate divided by 1000 gives the byte offset, so 2000 ms at
            // 176400 bytes/s is 352800.
            ptr = (long)Math.Floor(mp3reader.WaveFormat.AverageBytesPerSecond * elapsTime / 1000d);
            // At 176400 bytes/s the 50 ms window is 8820 bytes, which with WFBA 4 is 2205 frames.
            peekLen = (int)Math.Floor(volreader.WaveFormat.AverageBytesPerSecond * peekMsec / 1000d);
            if (ptr + peekLen > volreader.Length)
            {
                return;
            }
            buffer = new byte[peekLen];
            volreader.Position = ptr;
            volreader.Read(buffer, 0, buffer.Length);
            float vPeekL = 0, vPeekR = 0, valueL, valueR;
            int count, index;
            valueL = 0.00f;
            valueR = 0.00f;
            // Samples are read as 16-bit integers: each frame's first two bytes are the left
            // channel, and the bytes at WFBA / 2 are the right.
            count = buffer.Length / WFBA;
            for (int n = 0; n < count; ++n)
            {
                index = (int)n * WFBA;
                // Dividing by 32768 maps a sample into the range -1 to just under 1. The absolute
                // value is compared, so -16384 counts as 0.5.
                valueL = BitConverter.ToInt16(buffer, index) / 32768f;
                if (valueL < 0f) valueL = -valueL;
                if (valueL > vPeekL) vPeekL = valueL;
                if (mp3reader.WaveFormat.Channels == 2)
                {
                    valueR = BitConverter.ToInt16(buffer, index + WFBA / 2) / 32768f;
                    if (valueR < 0) valueR = -valueR;
                    if (valueR > vPeekR) vPeekR = valueR;
                }
                else
                {
                    // Mono output mirrors the left peak on the right.
                    vPeekR = vPeekL;
                }
            }
            // A peak of 0.5 becomes 50; the cast truncates, so 0.999 gives 99.
            volumeL = (int)(vPeekL * 100);
            volumeR = (int)(vPeekR * 100);
        }

        /// <summary>
        /// Searches ahead for the first loud sample that follows at least half a second of
        /// near-silence. It returns that sample's time in whole seconds, also stored in jumpTime,
        /// or -1 when none is found.
        /// </summary>
        public static int SilenceCheck()
        {
            long start0, peekStart, limit;
            int peekLen, zerolen, silenceLen;
            byte[] buffer;
            // Scanning starts 10 s past the current position, converted to bytes; at 60 s with
            // WFABPS 176400 that is 70 × 176400 = 12348000.
            start0 = ((long)mp3reader.CurrentTime.TotalSeconds + 10) * WFABPS;
            if (start0 % WFBA != 0) start0 = start0 - start0 % 4;
            peekStart = start0;
            // The window covers 3 minutes by default, or runs to the current marker's fEnd when
            // several markers exist, and never goes past mp3reader.Length.
            limit = peekStart + WFABPS * 60 * 3;
            if (flagSW == 2) limit = comboTBL[FoldIdx].fEnd * WFABPS;
            if (limit > mp3reader.Length)
            {
                limit = mp3reader.Length;
            }
            // Half a second of frames is 22050 at WFABPS 176400 and WFBA 4. Only the left-channel
            // sample of each frame is tested against the 0.01 threshold.
            silenceLen = (int)(WFABPS / 2 / WFBA);
            zerolen = 0;
            float ampl = 0.01f;
            peekLen = (int)(limit - peekStart);
            // A window that is empty, or starts at or past its limit (for example near the end of
            // a marker), returns -1.
            if (peekLen <= 0)
            {
                jumpTime = -1;
                return -1;
            }
            // The whole window is read at once; 3 minutes at 176400 bytes/s is 31752000 bytes.
            buffer = new byte[peekLen];
            volreader.Position = peekStart;
            volreader.Read(buffer, 0, buffer.Length);
            float value = 0;
            jumpTime = -1;
            for (int b = 0; b < buffer.Length; b = (int)b + WFBA)
            {
                value = BitConverter.ToInt16(buffer, (int)b) / 32768f;
                if (value < 0f) value = -value;
                // Quiet frames only lengthen the run, and a run may begin at the window's start.
                // Silence that lasts until the limit, with no loud sample after it, gives -1.
                if (value < ampl)
                {
                    zerolen++;
                    continue;
                }
                if (zerolen < silenceLen)
                {
                    zerolen = 0; jumpTime = -1;
                }
                else
                {
                    // The result is the loud sample's absolute byte offset divided by the byte
                    // rate, truncated to whole seconds.
                    jumpTime = (int)((peekStart + b) / WFABPS);
                    return jumpTime;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fills rect shrunk by floor(pen.Width / 2) - 1 on each side, using the pen only for its
        /// width. Width 6 insets by 2, so 100×50 at (10,10) fills 96×46 at (12,12); width 1 gives
        /// -1 and grows the fill by one pixel per side.
        /// </summary>
        public static void DrawSmallRectangle(Graphics g, Rectangle rect, Brush fc, Pen pen)
        {
            Rectangle rl = new Rectangle();
            int wkw = (int)Math.Floor(pen.Width / 2) - 1;
            rl.X = rect.X + wkw;
            rl.Y = rect.Y + wkw;
            rl.Width = rect.Width - wkw * 2;
            rl.Height = rect.Height - wkw * 2;
            g.FillRectangle(fc, rl);
        }
        /// <summary>
        /// Outlines rect with rounded corners of radius r, each made of a Bezier curve.
        /// GraphicsPath joins each curve's start to the previous end with a straight line, forming
        /// the top, right and bottom edges, and CloseFigure adds the left edge.
        /// </summary>
        public static void DrawRoundRectangle(Graphics g, Rectangle rect, float r, Pen pen)
        {
            // 0.5522847 × r is the usual control-point distance for approximating a quarter circle
            // with a cubic Bezier curve.
            float par = (float)(0.5522847466666668 * r);
            float x = rect.X;
            float y = rect.Y;
            float width = rect.Width;
            float height = rect.Height;
            // This smoothing mode stays set on the caller's Graphics after the call.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            GraphicsPath wkPath = new GraphicsPath();
            wkPath.StartFigure();
            wkPath.AddBezier(x, y + r, x, y + r - par, x + r - par, y, x + r, y);
            wkPath.AddBezier(x + width - r, y, x + width - r + par, y, x + width, y + r - par, x + width, y + r);
            wkPath.AddBezier(x + width, y + height - r, x + width, y + height - r + par, x + width - r + par, y + height, x + width - r, y + height);
            wkPath.AddBezier(x + r, y + height, x + r - par, y + height, x, y + height - r + par, x, y + height - r);
            wkPath.CloseFigure();
            g.DrawPath(pen, wkPath);
            wkPath.Dispose();
        }
        /// <summary>
        /// Opens the default multimedia output endpoint for one command. report copies the level,
        /// floored to 0 to 100, into SetVolume and the mute state into MuteSW; setvalue applies
        /// SetVolume; mute and unmute set the mute flag. Any other text only opens and releases the
        /// device.
        /// </summary>
        public static void SetMasterVolume(string cmd)
        {
            MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
            MMDevice device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
            if (cmd == "report")
            {
                // A scalar of 0.735 gives 73.
                SetVolume = (uint)Math.Floor(device.AudioEndpointVolume.MasterVolumeLevelScalar * 100d);
                if (device.AudioEndpointVolume.Mute)
                {
                    MuteSW = 1;
                }
                else
                {
                    MuteSW = 0;
                }
            }
            if (cmd == "setvalue")
            {
                // SetVolume 73 becomes 0.73.
                device.AudioEndpointVolume.MasterVolumeLevelScalar = (float)SetVolume / 100;
            }
            if (cmd == "mute")
            {
                device.AudioEndpointVolume.Mute = true;
            }
            if (cmd == "unmute")
            {
                device.AudioEndpointVolume.Mute = false;
            }
            device.Dispose();
            enumerator.Dispose();

        }
        /// <summary>
        /// Copies fromMp3, taken from copyPath, to the path chosen in getOutPath, overwriting any
        /// existing file, then copies the same-named .txt. A missing text file is ignored, and a
        /// failed or cancelled mp3 copy stops before the text step.
        /// </summary>
        public static void optionCopy()
        {
            int pIdx;
            string mfile, tfile;
            fromMp3 = copyPath;
            toMp3 = "";
            if (getOutPath() == false) return;
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(fromMp3, toMp3, true);
            }
            catch (System.OperationCanceledException ex)
            {
                System.Console.WriteLine("複写がキャンセルされました:" + ex.Message);
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("複写に失敗しました。" + "\n" + ex.Message);
                return;
            }
            // Both text paths keep everything before the last dot and add .txt, so song.mp3 pairs
            // with song.txt on each side.
            pIdx = fromMp3.LastIndexOf(".");
            mfile = fromMp3.Substring(0, pIdx) + ".txt";
            pIdx = toMp3.LastIndexOf(".");
            tfile = toMp3.Substring(0, pIdx) + ".txt";
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(mfile, tfile, true);
            }
            catch (System.IO.FileNotFoundException)
            {
                //テキストファイル無し。
            }
            catch (Exception ex)
            {
                MessageBox.Show("複写に失敗しました。\n" + ex.Message);
            }
        }
        /// <summary>
        /// Same flow as optionCopy, but it moves the files. Once both moves succeed, or the text
        /// file is absent, the entry at ListIndex is marked deleted and retitled, so NextCheck
        /// leaves CurlentPath empty on it. Any other text-move error returns before that marking.
        /// </summary>
        public static void optionMove()
        {
            int pIdx;
            string mfile, tfile;
            fromMp3 = copyPath;
            toMp3 = "";
            if (getOutPath() == false) return;
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.MoveFile(fromMp3, toMp3, true);
            }
            catch (System.OperationCanceledException ex)
            {
                System.Console.WriteLine("移動がキャンセルされました:" + ex.Message);
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("移動に失敗しました。" + "\n" + ex.Message);
                return;
            }
            pIdx = fromMp3.LastIndexOf(".");
            mfile = fromMp3.Substring(0, pIdx) + ".txt";
            pIdx = toMp3.LastIndexOf(".");
            tfile = toMp3.Substring(0, pIdx) + ".txt";
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.MoveFile(mfile, tfile, true);
            }
            catch (System.IO.FileNotFoundException)
            {
                //テキストファイル無し。
            }
            catch (Exception ex)
            {
                MessageBox.Show("移動に失敗しました。\n" + ex.Message);
                return;
            }
            MusicList[ListIndex].DelSW = true;
            MusicList[ListIndex].Title = "（削　除）";
        }

        /// <summary>
        /// Sends fromMp3 to the Recycle Bin with full confirmation dialogs; declining raises
        /// OperationCanceledException and changes nothing. The .txt companion follows with error
        /// dialogs only, and then the entry at ListIndex is marked deleted, as in optionMove.
        /// </summary>
        public static void optionDelete()
        {
            int pIdx;
            string mfile;
            fromMp3 = copyPath;
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(fromMp3, 
                Microsoft.VisualBasic.FileIO.UIOption.AllDialogs, 
                Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
            }
            catch (System.OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("削除に失敗しました。" + "\n" + ex.Message);
                return;
            }
            pIdx = fromMp3.LastIndexOf(".");
            mfile = fromMp3.Substring(0, pIdx) + ".txt";
            try
            {
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(mfile, 
                Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, 
                Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
            }
            catch (System.IO.FileNotFoundException)
            {
                //テキストファイル無し。
            }
            catch (Exception ex)
            {
                MessageBox.Show("削除に失敗しました。\n" + ex.Message);
                return;
            }
            MusicList[ListIndex].DelSW = true;
            MusicList[ListIndex].Title = "（削　除）";
        }


        /// <summary>
        /// Asks for the target file, defaulting its name to fromMp3's file name. It returns true
        /// only when toMp3 ends in .mp3 and differs from fromMp3, and false after a cancel or
        /// either rejection.
        /// </summary>
        public static bool getOutPath()
        {
            toMp3 = "";
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "出力先の「mp3ファイル」を指定(してください。";
            sfd.InitialDirectory = "";
            sfd.Filter = "mp3ファイル|*.mp3|すべてのファイル|*.*";
            // FilterIndex is 1-based, so 2 preselects the all-files filter; the .mp3 rule is
            // enforced after the dialog closes instead.
            sfd.FilterIndex = 2;
            sfd.RestoreDirectory = true; //現在の場所を記憶
            sfd.OverwritePrompt = true; //存在するファイルを指定時警告
            sfd.CheckFileExists = false; //存在しないファイル名
            sfd.FileName = Path.GetFileName(fromMp3); 

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                toMp3 = sfd.FileName;
                if (!Path.GetExtension(toMp3).Equals(".mp3", StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("出力ファイルは「.mp3」でなければなりません。");
                    return false;
                }
                if (fromMp3 == toMp3)
                {
                    MessageBox.Show("入力ファイルに出力出来ません。");
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
