/*
 * Adds a hotkey-driven music player to the local player. At SDK start it registers the settings UI
 * and loads a sound bank from the mod folder. At game start it attaches a named child object to
 * the player, holding a silent MusicPlayerController that is given one of two song lists. Each
 * frame, while the player is in the world, it finds that object by name again and polls the play,
 * stop and skip keys. Two static fields hold state across frames: one makes the config callbacks
 * subscribe only once, and the other keeps the newest controller for the volume callback to use.
 */
using FMOD.Studio;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using RedLoader;
using RedLoader.Utils;
using SonsSdk;
using SUI;
using Sons.Items;
using TheForest;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

namespace MP3Player
{
    public class Main : SonsMod
    {
        /// <summary>
        /// Set in OnGameStart and used as the parent of the music object.
        /// </summary>
        public Transform localPlayer;
        public bool isGolfcart;

        /// <summary>
        /// Becomes true on the first in-world frame, so the two config callbacks are added once per
        /// process instead of on every frame.
        /// </summary>
        private static bool eventsSubscribed;
        /// <summary>
        /// Updated every in-world frame, so the volume callback, which is subscribed only once,
        /// acts on the current controller and not the one that existed when it was subscribed.
        /// </summary>
        private static MusicPlayerController activeController;
        
        /// <summary>
        /// FMOD event paths given to the controller as its song list when enableOldMP3Player is
        /// false.
        /// </summary>
        private static string[] songEvents = new string[]
        {
                "event:/SotF_Music/Main Theme/Main_Theme",
                "event:/music/sotf_with_lyrics",
                "event:/SotF_Music/RadioTracks/Radio - Pop Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Pop Song 2",
                "event:/SotF_Music/RadioTracks/Radio - Pop Song 3",
                "event:/SotF_Music/RadioTracks/Radio - Pop Song 4",
                "event:/SotF_Music/RadioTracks/Radio - Rock Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Rock Song 2",
                "event:/SotF_Music/RadioTracks/Radio - Rock Song 3",
                "event:/SotF_Music/RadioTracks/Radio - Trap Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Hip Hop Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Alt Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Metal Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Chill Song 1",
                "event:/SotF_Music/RadioTracks/Radio - Chill Song 3",
                "event:/SotF_Music/RadioTracks/Radio - Classical 1",
                "event:/SotF_Music/RadioTracks/Radio - Classical 2",
                "event:/SotF_Music/RadioTracks/Radio - Hardbass Song 1",
                "event:/SotF_Music/RadioTracks/Radio - ChillHop Song 1",
                "event:/SotF_Music/BandTracks/Band - DeadInAnotherLife",
                "event:/SotF_Music/BandTracks/Band - HeyYou",
                "event:/SotF_Music/BandTracks/Band - LifesGotAway",
                "event:/SotF_Music/BandTracks/Band - MarylonMonroe",
                "event:/SotF_Music/BandTracks/Band - NeverEverEver",
                "event:/SotF_Music/BandTracks/Band - RandomThings",
                "event:/SotF_Music/BandTracks/Band - TheFever",
                "event:/SotF_Music/BandTracks/Band - Uncomfortable",
                "event:/SotF_Music/BandTracks/Band - Superficial",
                "event:/SotF_Music/BandTracks/Band - Hey You Piano",
                "event:/SotF_Music/BandTracks/Band - Pornographic Hologram",
                "event:/SotF_Music/BandTracks/Band - Running Edge Knife",
                "event:/SotF_Music/BandTracks/Band - LightMyWay",
                "event:/SotF_Music/RadioTracks/Radio - Chill Song 4",
                "event:/SotF_Music/BandTracks/Band - With Any Luck",
                "event:/SotF_Music/BandTracks/Band - Misery",
                "event:/SotF_Music/BandTracks/Band - NoInfatuation",
                "event:/SotF_Music/RadioTracks/Radio - Chill Song 7",
                "event:/SotF_Music/RadioTracks/Radio - Hardbass Song 2",
                "event:/SotF_Music/RadioTracks/Radio - Chill Song 8",
                "event:/SotF_Music/RadioTracks/Radio - SpaceRock 2",
                "event:/SotF_Music/BandTracks/Band - Fire in the Night",
                "event:/SotF_Music/RadioTracks/Radio - SynthPop 1",
                "event:/SotF_Music/RadioTracks/Radio - IndieRock Song 1",
                "event:/SotF_Music/RadioTracks/Radio - PostPunk 1",
                "event:/SotF_Music/RadioTracks/Radio - Rock Song 5"
        };
        
        /// <summary>
        /// Used instead of songEvents when enableOldMP3Player is true. The list is picked once in
        /// OnGameStart, so a later change to the setting leaves an existing controller's list as it
        /// is.
        /// </summary>
        private static string[] oldSongsEvent = new string[]
        {
            "event:/oldMusic/cassette_7_v2",
            "event:/oldMusic/cassette_8_v1",
            "event:/oldMusic/cassette_1_v1",
            "event:/oldMusic/cassette_2_v1",
            "event:/oldMusic/cassette_3_v1",
            "event:/oldMusic/cassette_4_v1",
            "event:/oldMusic/cassette_5_v1",
            "event:/oldMusic/cassette_6_v1"
        };

        public Main()
        {
            HarmonyPatchAll = true;
            // Makes onUpdate run every frame, so the hotkeys are polled continuously.
            OnUpdateCallback = new LemonAction(onUpdate);
        }

        public static void onUpdate()
        {
            onOffEvent();
        }

        protected override void OnSdkInitialized()
        {
            base.OnSdkInitialized();
            // Builds the settings UI from the static entries declared on Config.
            SUI.SettingsRegistry.CreateSettings(this, null, typeof(Config));
            // The bank path is the mod's own folder under the mods directory. Success is logged,
            // but nothing is logged when the call returns null.
            var _bank = SoundTools.LoadBank(Path.Combine(LoaderEnvironment.ModsDirectory, "MP3Player/music/master.bank"));
            if (_bank != null)
            {
                RLog.Msg("LOADED MASTER.BANK");
            }
        }

        protected override void OnInitializeMod()
        {
            // The entries must exist before OnGameStart and onOffEvent read their values.
            Config.Init();
        }
        
        protected override void OnGameStart()
        {
            base.OnGameStart();
            localPlayer = TheForest.Utils.LocalPlayer.GameObject.transform;
            // onOffEvent finds this object with Transform.Find("MP3Player"), so both names must
            // stay the same.
            var musicObject = new GameObject("MP3Player");
            var controller = musicObject.AddComponent<MusicPlayerController>();
            // Passing false keeps the local transform values, so the new object, created at the
            // origin, sits exactly at the player's position.
            musicObject.transform.SetParent(localPlayer, false);
            musicObject.DontDestroyOnLoad();
            // Starts silent. The configured volume is applied when the play key is pressed or when
            // the volume setting changes.
            controller.SetVolume(0f);
            controller._songEvents = Config.enableOldMP3Player.Value ? oldSongsEvent : songEvents;
        }
        
        public static void onOffEvent()
        {
            // Outside the world nothing is polled and no callbacks are subscribed.
            if (TheForest.Utils.LocalPlayer.IsInWorld)
            {
                // The controller is looked up by name on every frame rather than kept from
                // OnGameStart.
                var musicObject = TheForest.Utils.LocalPlayer.GameObject.transform.Find("MP3Player").gameObject;
                var controller = musicObject.GetComponent<MusicPlayerController>();
                
                bool _isEventPlaying = controller._isEventPlaying;
                
                // Play applies the configured volume before switching on. This lifts the initial 0
                // set in OnGameStart.
                if (Input.GetKeyDown(Config.playHotkey.Value))
                {
                    if (controller != null)
                    {
                        controller.SetVolume(Config.volume.Value);
                        controller.SetRadioOn(true, true);
                        SonsTools.ShowMessage("MP3PLAYER: ON", 2f);
                        
                    }
                    else
                    {
                        RLog.Error("MusicPlayerController component not found!");
                    }
                }
                
                // Each key is checked separately, so if play and stop are both pressed in one
                // frame, play runs first and stop then turns the player off again.
                if (Input.GetKeyDown(Config.stopHotkey.Value))
                {
                    if (controller != null)
                    {
                        controller.SetRadioOn(false, true);
                        SonsTools.ShowMessage("MP3PLAYER: OFF", 2f);
                    }
                    else
                    {
                        RLog.Error("MusicPlayerController component not found!");
                    }
                }
                
                // Skipping does not switch the player on or change the volume.
                if (Input.GetKeyDown(Config.nextHotkey.Value))
                {
                    if (controller != null)
                    {
                        
                        controller.PlayNextSong();
                        SonsTools.ShowMessage("MP3PLAYER: SKIP", 2f);
                    }
                    else
                    {
                        RLog.Error("MusicPlayerController component not found!");
                    }
                }

                // Keeps the controller found this frame for the volume callback below.
                activeController = controller;
                if (!eventsSubscribed)
                {
                    eventsSubscribed = true;

                    // Only shows a warning while in the world, because the song list was already
                    // fixed when the controller was created.
                    Config.enableOldMP3Player.OnValueChanged.Subscribe(delegate (bool old, bool neww)
                    {
                        if(TheForest.Utils.LocalPlayer.IsInWorld)
                            SonsTools.ShowMessageBox("WARNING","YOU NEED TO RESTART YOUR GAME TO APPLY ANY CHANGES!");
                    });
                    
                    
                    // Applies a new volume at once to the latest controller, whether or not play
                    // has been pressed.
                    Config.volume.OnValueChanged.Subscribe(delegate (float old, float neww)
                    {
                        if (activeController != null)
                            activeController.SetVolume(Config.volume.Value);
                    });
                }
            }
        }
    }
}
