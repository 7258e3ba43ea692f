/*
 * Draws an outline from eight shadow copies, one for each diagonal and straight neighbour
 * direction, scaled by effectDistance on each axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class Outline8 : ModifiedShadow {
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // Nine blocks in all: the original vertices plus the eight offset copies.
        var count = verts.Count * 9;
        if (verts.Capacity < count)
            verts.Capacity = count;

        var start = 0;
        var end = verts.Count;
        for(int x = -1; x <= 1; ++x)
        {
            for(int y = -1; y <= 1; ++y)
            {
                // The zero offset would only place a copy on top of the graphic, so it is skipped.
                if (x == 0 && y == 0) continue;

                var next = start + end;
                ApplyShadow(verts, effectColor, start, next, effectDistance.x * x, effectDistance.y * y);
                start = next;
            }
        }
    }
}
