/*
 * Plays music through one shared AudioSource and loads songs and sound effects from Resources. The
 * AudioSource setter must run before IsRepeating, Play or Stop, since all three use the stored
 * source. Play reactivates the source's object, which Stop deactivates.
 */
using System;
using System.IO;
using UnityEngine;


namespace Platformer
{
    public static class MediaPlayer
    {
        static AudioSource audioSource;
        #region Create AudioSource 

        public static AudioSource AudioSource
        {
            set 
            { 
                audioSource = value; 
            }
        }

        public static bool IsRepeating
        {
            set { audioSource.loop = value; }
            get { return audioSource.loop; }
        }

        #endregion

        #region Play/Stop song.

        /// <summary>
        /// Play song with default volume 0.5f.
        /// </summary>
        /// <param name="song">Song object</param>
        internal static void Play(Song song)
        {
            audioSource.volume = 0.5f;
            audioSource.clip = song.Clip;
            audioSource.gameObject.SetActive(true);
            audioSource.Play();
        }

        /// <summary>
        /// Stop playing and deactivate game object which is attached with audiosource.
        /// </summary>
        internal static void Stop()
        {
            audioSource.gameObject.SetActive(false);
        }

        #endregion

        public static Song LoadSong(string asset)
        {
            return new Song { Clip = Resources.Load(asset) as AudioClip };
        }

        public static SoundEffect LoadSoundEffect(string asset)
        {
            // Sound effects are looked up under Content with forward slashes, so Sfx\Hit becomes
            // Content/Sfx/Hit, while songs use the path as given. A missing or non-clip asset
            // leaves Clip null.
            asset = Path.Combine("Content", asset);
            asset = asset.Replace("\\", "/");
            return new SoundEffect { Clip = Resources.Load(asset) as AudioClip };
        }
    }
}
