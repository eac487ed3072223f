// Stand-in for SUI, the SDK's settings UI: keybind entries and the registry of a mod's settings,
// which the settings menu (see ModLoader) changes by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using RedLoader.Preferences;
using SonsSdk;

namespace SUI
{
    public class KeybindConfigEntry : ConfigEntry<string>
    {
        public KeybindConfigEntry(string identifier, string defaultKey) : base(identifier, defaultKey)
        {
        }
    }

    public static class ConfigCategoryExtensions
    {
        public static KeybindConfigEntry CreateKeybindEntry(this ConfigCategory category, string identifier, string defaultKey, string displayName)
        {
            return new KeybindConfigEntry(identifier, defaultKey);
        }
    }

    public static class SettingsRegistry
    {
        // The entries the settings menu shows, by identifier.
        internal static readonly Dictionary<string, ConfigEntry> Entries = new Dictionary<string, ConfigEntry>();

        public static void CreateSettings(SonsMod mod, Action changeCallback, Type configType)
        {
            foreach (var property in configType.GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                if (property.GetValue(null) is ConfigEntry entry)
                    Entries[entry.Identifier] = entry;
            }
        }
    }
}
