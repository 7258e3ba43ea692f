// Stand-in for the Standard Assets' UnityStandardAssets.Water.WaterBase: holds the water material that the
// water scripts write to.
using System;
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour
    {
        public Material sharedMaterial;
    }
}
