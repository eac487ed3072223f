// Stand-in for the RedLoader mod loader's library: logging, the update delegate, the value-changed
// event, the config entries (kept in memory, no file is written) and the mods folder.
using System;
using System.Globalization;
using UnityEngine;

namespace RedLoader
{
    public delegate void LemonAction();

    public static class RLog
    {
        public static void Msg(string message)
        {
            Console.WriteLine(message);
        }

        public static void Error(string message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class ValueChangedEvent<T>
    {
        private event Action<T, T> changed;

        public void Subscribe(Action<T, T> handler)
        {
            changed += handler;
        }

        public void Invoke(T oldValue, T newValue)
        {
            changed?.Invoke(oldValue, newValue);
        }
    }

    public static class GameObjectExtensions
    {
        // There are no scene loads here, so every object already stays.
        public static GameObject DontDestroyOnLoad(this GameObject gameObject)
        {
            return gameObject;
        }
    }
}

namespace RedLoader.Preferences
{
    public static class ConfigSystem
    {
        public static ConfigCategory CreateFileCategory(string identifier, string displayName, string fileName)
        {
            // Each call gives a new, empty category and ignores all three arguments, while
            // RedLoader's category is tied to the named file, where its entries are saved.
            return new ConfigCategory();
        }
    }

    public class ConfigCategory
    {
        public ConfigEntry<T> CreateEntry<T>(string identifier, T defaultValue, string displayName)
        {
            // The display name is dropped and the entry is not added to the category, whereas
            // RedLoader's category keeps the entries it creates.
            return new ConfigEntry<T>(identifier, defaultValue);
        }
    }

    public abstract class ConfigEntry
    {
        protected ConfigEntry(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }

        // The settings menu's way in: the text typed there becomes the value.
        public abstract void SetValueFromText(string text);
    }

    public class ConfigEntry<T> : ConfigEntry
    {
        private T value;

        public ConfigEntry(string identifier, T defaultValue) : base(identifier)
        {
            value = defaultValue;
        }

        public ValueChangedEvent<T> OnValueChanged { get; } = new ValueChangedEvent<T>();

        public T Value
        {
            get => value;
            set
            {
                T oldValue = this.value;
                this.value = value;
                OnValueChanged.Invoke(oldValue, value);
            }
        }

        public override void SetValueFromText(string text)
        {
            Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

namespace RedLoader.Utils
{
    public static class LoaderEnvironment
    {
        public static string ModsDirectory { get; internal set; }
    }
}
