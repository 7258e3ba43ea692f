// Stand-in for UnityEngine.Camera and UnityEngine.Light: components that keep their settings; Camera.main is
// the first enabled camera tagged "MainCamera" among active objects of the scene.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        // the camera draws to the whole screen
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }
    }

    public class Light : Behaviour
    {
        public float range = 10f;
        public float intensity = 1f;
        public Color color = Color.white;
    }
}
