/*
 * Defines the mod's settings, stored in their own config file: a flag that picks the older song
 * list, a playback volume, and three keybinds for play, skip and stop. Init has to run before any
 * entry is read, because every property stays null until then.
 */
using RedLoader;
using RedLoader.Preferences;
using SUI;
using UnityEngine;

namespace MP3Player;

public class Config {
    public static ConfigCategory MP3Player { get; private set; }
    public static ConfigEntry<bool> enableOldMP3Player { get; private set; }
    public static ConfigEntry<float> volume { get; private set; }
    public static KeybindConfigEntry playHotkey { get; private set; }
    public static KeybindConfigEntry nextHotkey { get; private set; }
    public static KeybindConfigEntry stopHotkey { get; private set; }
    
    public static void Init()
    {
        MP3Player = ConfigSystem.CreateFileCategory("mp3player", "MP3Player", "MP3Player.cfg");
        enableOldMP3Player = MP3Player.CreateEntry("enableOldMP3Player", false, "ENABLE OLD MP3PLAYER (THE FOREST)");
        // The default of 2.0 is passed unchanged to SetVolume in Main, both when play is pressed
        // and whenever this value changes.
        volume = MP3Player.CreateEntry("volume", 2.0f, "MP3PLAYER VOLUME");
        playHotkey = MP3Player.CreateKeybindEntry("playHotkey", "h", "PLAY");
        nextHotkey = MP3Player.CreateKeybindEntry("nextHotkey", "j", "NEXT");
        stopHotkey = MP3Player.CreateKeybindEntry("stopHotkey", "k", "STOP");
    }
}
