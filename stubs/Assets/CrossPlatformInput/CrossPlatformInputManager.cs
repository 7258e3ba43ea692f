// Stand-in for the Standard Assets' UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager: virtual
// axes by name that the game sets and the first person controller reads.
using System;
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        // starts again with every axis at 0
        public static void Init()
        {
            axes.Clear();
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        // 0 for an axis never set
        public static float GetAxis(string name)
        {
            float v;
            axes.TryGetValue(name, out v);
            return v;
        }
    }
}
