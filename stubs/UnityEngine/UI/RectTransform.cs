// Stand-in for UnityEngine.RectTransform, CanvasGroup and UIVertex: a Transform with a size (pivot in the
// middle), a group's alpha/interactable, and one vertex of a UI mesh.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // the rectangle in local space, centred on the pivot
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }
}
