// Stand-in for UnityEngine.Animation: no clips are sampled; Play and CrossFade remember the clip name that
// was asked for, which then counts as playing.
using System;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool playAutomatically = true;
        private string current;

        public bool isPlaying
        {
            get { return current != null; }
        }

        public bool Play(string animation)
        {
            current = animation;
            return true;
        }

        public void CrossFade(string animation)
        {
            current = animation;
        }
    }
}
