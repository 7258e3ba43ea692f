// Stand-in for the HighlightsFX store asset (an outline post effect on a camera): nothing is drawn; it keeps
// each group of renderers it is given with their outline colour and sorting type.
using System;
using System.Collections.Generic;
using UnityEngine;

public class HighlightsFX : MonoBehaviour
{
    public enum SortingType
    {
        Overlay,
        DepthFiltered
    }

    public class HighlightGroup
    {
        public List<Renderer> renderers;
        public Color color;
        public SortingType sortingType;
    }

    public List<HighlightGroup> highlighted = new List<HighlightGroup>();

    public void AddRenderers(List<Renderer> renderers, Color color, SortingType sortingType)
    {
        HighlightGroup g = new HighlightGroup();
        g.renderers = renderers;
        g.color = color;
        g.sortingType = sortingType;
        highlighted.Add(g);
    }
}
