/*
 * Builds a player window from the command-line paths. Each path is added to a playlist, and any
 * path that throws is written to standard error and skipped. The list is then shown in a dock
 * above a slider and a volume control, whose changes are echoed in a label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MP3Player;

static class Program
{
    [STAThread]
    static void Main(string[] paths)
    {
        Application.EnableVisualStyles();

        var playList = new MP3Player.PlayList();
        foreach (string path in paths)
        {
            try
            {
                playList.AddSong(path);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(path + ": " + e.Message);
            }
        }

        var dock = new DockControl { Text = "Playlist", Bounds = new Rectangle(10, 10, 300, 160) };
        dock.Controls.Add(new ListBox { DataSource = playList.InnerList });
        var slider = new Slider { Bounds = new Rectangle(10, 180, 300, 30) };
        var volume = new VolumeControl { Bounds = new Rectangle(10, 220, 74, 21) };
        var label = new Label { Bounds = new Rectangle(100, 220, 210, 21) };
        // Both handlers write to the same label, so it shows whichever control changed last.
        slider.ValueChanged += (s, e) => label.Text = "Slider: " + slider.Value;
        volume.VolumeChanged += (s, e) => label.Text = "Volume: " + volume.Volume;

        var form = new Form { Text = "MP3 Player", ClientSize = new Size(320, 250) };
        form.Controls.AddRange(new Control[] { dock, slider, volume, label });
        Application.Run(form);
    }
}
