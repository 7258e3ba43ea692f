/*
 * Wraps an AudioClip for MediaPlayer; Dispose does nothing.
 */
using System;
using UnityEngine;

namespace Platformer
{
	public class Song : IDisposable
	{
        public AudioClip Clip { get; set; }

		public Song() { }

		public void Dispose() { }

	}
}
