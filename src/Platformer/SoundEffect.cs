/*
 * Plays its clip once on a new GameObject with its own AudioSource. The attached
 * AudioSourceController destroys that object after the clip's length, so overlapping effects each
 * get a separate source.
 */
using System;
using UnityEngine;

namespace Platformer
{
	public class SoundEffect : IDisposable
	{
        public AudioClip Clip { get; set; }

        public void Play()
        {
            GameObject emptyGameObject = new GameObject("SoundEffectAudioClip");
            emptyGameObject.AddComponent<AudioSource>();
            emptyGameObject.GetComponent<AudioSource>().clip = Clip;
            emptyGameObject.GetComponent<AudioSource>().Play();
            // Destroy this object after the clip finish playing to save memory.
            emptyGameObject.AddComponent<AudioSourceController>();
        }

		public void Dispose() { }

	}
}
