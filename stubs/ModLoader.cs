// Stand-in for the loader and the game around the mod: it loads the mod, enters the world, runs
// frames with keys down and changes settings as the in-game menu does.
using System.Collections.Generic;
using System.IO;
using RedLoader.Utils;
using SonsSdk;
using SUI;
using TheForest.Utils;
using UnityEngine;

namespace RedLoader
{
    public static class ModLoader
    {
        private static SonsMod mod;

        // Starts the game anew and loads the mod from the folder its assembly sits in.
        public static void Load<T>() where T : SonsMod, new()
        {
            LocalPlayer.IsInWorld = false;
            LocalPlayer.GameObject = null;
            SettingsRegistry.Entries.Clear();
            LoaderEnvironment.ModsDirectory = Path.GetDirectoryName(typeof(T).Assembly.Location);
            mod = new T();
            mod.OnInitializeMod();
            mod.OnSdkInitialized();
        }

        public static void StartGame()
        {
            LocalPlayer.GameObject = new GameObject("LocalPlayer");
            LocalPlayer.IsInWorld = true;
            mod.OnGameStart();
        }

        public static void Frame(params string[] keysDown)
        {
            Input.keysDown = new HashSet<string>(keysDown);
            mod.OnUpdateCallback?.Invoke();
        }

        public static void ChangeSetting(string identifier, string text)
        {
            SettingsRegistry.Entries[identifier].SetValueFromText(text);
        }
    }
}
