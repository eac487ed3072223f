// Stand-in for the game's own types: the local player and the radio controller. The controller
// keeps its list of FMOD event paths, the current one and the volume, and prints what it is given
// and what it starts or stops, in place of playing sound.
using System;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using UnityEngine;

namespace TheForest.Utils
{
    public static class LocalPlayer
    {
        public static GameObject GameObject { get; internal set; }
        public static bool IsInWorld { get; internal set; }
    }
}

namespace Sons.Items
{
    public class MusicPlayerController : MonoBehaviour
    {
        public Il2CppStringArray _songEvents;
        public bool _isEventPlaying;
        private int index;
        private float volume;

        public void SetVolume(float volume)
        {
            this.volume = volume;
            Console.WriteLine(FormattableString.Invariant($"volume {volume}"));
        }

        public void SetRadioOn(bool on, bool force)
        {
            if (on && !_isEventPlaying)
                Play();
            else if (!on && _isEventPlaying)
                Stop();
        }

        public void PlayNextSong()
        {
            if (_isEventPlaying)
                Stop();
            index = (index + 1) % _songEvents.Length;
            Play();
        }

        private void Play()
        {
            _isEventPlaying = true;
            Console.WriteLine(FormattableString.Invariant($"play {_songEvents[index]} at volume {volume}"));
        }

        private void Stop()
        {
            _isEventPlaying = false;
            Console.WriteLine($"stop {_songEvents[index]}");
        }
    }
}
