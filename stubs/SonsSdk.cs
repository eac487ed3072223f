// Stand-in for SonsSdk, the game's modding SDK: the mod base class, on-screen messages (printed)
// and sound banks.
using System;
using System.IO;
using FMOD.Studio;
using RedLoader;

namespace SonsSdk
{
    public abstract class SonsMod
    {
        // The loader would apply the mod's Harmony patches; there are none to apply here.
        public bool HarmonyPatchAll { get; set; }
        public LemonAction OnUpdateCallback { get; set; }

        protected internal virtual void OnInitializeMod()
        {
        }

        protected internal virtual void OnSdkInitialized()
        {
        }

        protected internal virtual void OnGameStart()
        {
        }
    }

    public static class SonsTools
    {
        public static void ShowMessage(string message, float duration)
        {
            Console.WriteLine(message);
        }

        public static void ShowMessageBox(string title, string message)
        {
            Console.WriteLine(title + ": " + message);
        }
    }

    public static class SoundTools
    {
        public static Bank LoadBank(string path)
        {
            return File.Exists(path) ? new Bank() : null;
        }
    }
}
