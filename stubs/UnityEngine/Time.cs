// Stand-in for UnityEngine.Time: a fixed 0.02 s step per frame (Update and FixedUpdate alike).
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float smoothDeltaTime
        {
            get { return 0.02f; }
        }
    }
}
