// Stand-in for UnityEngine.UI.Selectable, Button and Slider: interactable state (also switched off by a
// non-interactable CanvasGroup above), and a slider value kept within 0..maxValue.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps an interactable flag and a clamped slider value; unlike Unity, this Slider has no
    /// minValue setter and no onValueChanged event.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable)
                        return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        private float minValueField;
        private float maxValueField = 1f;
        private float valueField;

        public float maxValue
        {
            get { return maxValueField; }
            set
            {
                maxValueField = value;
                this.value = valueField;
            }
        }

        public float value
        {
            get { return valueField; }
            set { valueField = Mathf.Clamp(value, minValueField, maxValueField); }
        }
    }
}
