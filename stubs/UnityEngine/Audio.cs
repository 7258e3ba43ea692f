// Stand-in for UnityEngine.AudioSource and AudioClip: nothing is heard; the source keeps its clip, volume and
// loop flag, knows whether Play was called, and remembers the last clip given to PlayOneShot.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private AudioClip lastOneShot;

        public bool isPlaying
        {
            get { return playing; }
        }

        // the clip of the latest PlayOneShot (null when none, or when a null clip was given)
        public AudioClip lastOneShotClip
        {
            get { return lastOneShot; }
        }

        public void Play()
        {
            playing = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }
    }
}
