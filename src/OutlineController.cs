/*
 * At start, registers each configured renderer with the HighlightsFX component, together with its
 * colour and sorting type.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutlineController : MonoBehaviour {
    [System.Serializable]
    public class OutlineData {
        public Renderer renderer;
        public Color color = Color.white;
        public HighlightsFX.SortingType depthType;
    }

    public HighlightsFX outlinePostEffect;
    public OutlineData[] outliners;

    void Start () {
        foreach(OutlineData o in outliners)
        {
            // Each renderer is passed in its own one-item list, so every entry keeps its own
            // colour and sorting type.
            outlinePostEffect.AddRenderers(
                new List<Renderer>(){o.renderer}
                , o.color
                , o.depthType
            );
        }
    }
}
