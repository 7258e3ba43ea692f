// Stand-in for UnityEngine.AudioSource and AudioClip: nothing is heard; the source keeps its clip, volume and
// loop flag.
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

        public void Play()
        {
        }

        // nothing is heard, so a one-shot sound leaves nothing to keep
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
