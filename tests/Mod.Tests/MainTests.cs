/*
 * Runs the mod through Load, StartGame, Frame and ChangeSetting and compares the console output
 * with the expected lines. Each test begins with Load, which clears the player and the settings
 * registry and builds a fresh mod. The constructor also resets the mod's static eventsSubscribed
 * flag, and Dispose restores the real console.
 */
using System;
using System.IO;
using System.Reflection;
using MP3Player;
using RedLoader;
using Sons.Items;
using TheForest.Utils;
using Xunit;

// Runs Main as the stand-in loader does and reads what the host prints.
public class MainTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public MainTests()
    {
        // One game session a test: the mod's subscription flag lives as long as its process.
        typeof(Main).GetField("eventsSubscribed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>
    /// Returns everything printed since the last call and empties the buffer. Carriage returns are
    /// stripped, so the expected text uses \n on every platform.
    /// </summary>
    string Take()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text.Replace("\r", "");
    }

    /// <summary>
    /// Walks to the player's child named MP3Player. Calling this before StartGame throws, because
    /// Load sets LocalPlayer.GameObject to null.
    /// </summary>
    static MusicPlayerController Controller()
    {
        return LocalPlayer.GameObject.transform.Find("MP3Player").gameObject.GetComponent<MusicPlayerController>();
    }

    [Fact]
    public void Load_CreatesDefaultsRegistersSettingsAndLoadsThePlaceholderBank()
    {
        ModLoader.Load<Main>();
        Assert.Equal(("h", "j", "k"), (Config.playHotkey.Value, Config.nextHotkey.Value, Config.stopHotkey.Value));
        Assert.Equal(2.0f, Config.volume.Value);
        Assert.False(Config.enableOldMP3Player.Value);
        Assert.Equal("LOADED MASTER.BANK\n", Take());
        // The registry holds the same entry objects as the Config properties, so a change by
        // identifier shows up in Config.playHotkey.
        ModLoader.ChangeSetting("playHotkey", "p");
        Assert.Equal("p", Config.playHotkey.Value);

        string bank = Path.Combine(Path.GetDirectoryName(typeof(Main).Assembly.Location), "MP3Player/music/master.bank");
        // With master.bank moved aside, LoadBank returns null and Load prints nothing. The finally
        // block puts the file back for later tests.
        File.Move(bank, bank + ".away");
        try
        {
            ModLoader.Load<Main>();
        }
        finally
        {
            File.Move(bank + ".away", bank);
        }
        Assert.Equal("", Take());
    }

    [Fact]
    public void StartGame_PutsASilentControllerUnderThePlayerWithTheChosenSongs()
    {
        ModLoader.Load<Main>();
        ModLoader.StartGame();
        // The controller is last given volume 0, so the world starts silent.
        Assert.EndsWith("volume 0\n", Take());
        Assert.Equal(45, Controller()._songEvents.Length);
        Assert.Equal("event:/SotF_Music/Main Theme/Main_Theme", Controller()._songEvents[0]);

        ModLoader.Load<Main>();
        // The old-player setting is changed after Load and before StartGame, which then picks
        // eight songs instead of 45.
        ModLoader.ChangeSetting("enableOldMP3Player", "true");
        ModLoader.StartGame();
        Assert.Equal(8, Controller()._songEvents.Length);
        Assert.Equal("event:/oldMusic/cassette_7_v2", Controller()._songEvents[0]);
    }

    [Fact]
    public void Hotkeys_PlaySkipAndStopOnlyInTheWorld()
    {
        ModLoader.Load<Main>();
        ModLoader.Frame("h");
        ModLoader.Frame("j");
        // Hotkeys pressed before StartGame print nothing beyond the bank message.
        Assert.Equal("LOADED MASTER.BANK\n", Take());
        ModLoader.StartGame();
        Take();

        ModLoader.Frame("h");
        // h sets the configured volume 2 and plays index 0. j stops it and advances to (0 + 1) %
        // 45 = 1, and k stops that. Each step ends with the mod's on-screen message.
        Assert.Equal("volume 2\nplay event:/SotF_Music/Main Theme/Main_Theme at volume 2\nMP3PLAYER: ON\n", Take());
        Assert.True(Controller()._isEventPlaying);
        ModLoader.Frame("j");
        Assert.Equal("stop event:/SotF_Music/Main Theme/Main_Theme\nplay event:/music/sotf_with_lyrics at volume 2\nMP3PLAYER: SKIP\n", Take());
        ModLoader.Frame("k");
        Assert.Equal("stop event:/music/sotf_with_lyrics\nMP3PLAYER: OFF\n", Take());
        Assert.False(Controller()._isEventPlaying);
    }

    [Fact]
    public void SettingsChanges_ReachTheControllerAndWarnOnceAfterManyFrames()
    {
        ModLoader.Load<Main>();
        ModLoader.StartGame();
        ModLoader.Frame();
        ModLoader.Frame();
        ModLoader.Frame();
        Take();

        // A volume change reaches the controller's SetVolume at once. The old-player flag prints
        // only the restart warning.
        ModLoader.ChangeSetting("volume", "5");
        Assert.Equal("volume 5\n", Take());
        ModLoader.ChangeSetting("enableOldMP3Player", "true");
        Assert.Equal("WARNING: YOU NEED TO RESTART YOUR GAME TO APPLY ANY CHANGES!\n", Take());
    }
}
