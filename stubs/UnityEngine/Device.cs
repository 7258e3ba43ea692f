// Stand-in for UnityEngine.Screen, SystemInfo and TouchScreenKeyboard: a 1280x720 screen the host may resize,
// no gyroscope, and an on-screen keyboard that holds its text.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope
        {
            get { return false; }
        }
    }

    public class TouchScreenKeyboard
    {
        public string text;
        public bool done;

        private TouchScreenKeyboard(string text)
        {
            this.text = text;
        }

        public static TouchScreenKeyboard Open(string text)
        {
            return new TouchScreenKeyboard(text);
        }
    }
}
