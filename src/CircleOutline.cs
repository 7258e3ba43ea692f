/*
 * Draws an outline as rings of shadow copies around a UI graphic, with each ring further out and
 * more densely sampled than the last. The setters keep the counts at their minimums and mark the
 * mesh dirty so it is rebuilt. ModifyVertices is called by ModifiedShadow with the graphic's
 * triangle stream.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircleOutline : ModifiedShadow {
    [SerializeField]
    private int m_circleCount = 2;
    [SerializeField]
    private int m_firstSample = 4;
    [SerializeField]
    private int m_sampleIncrement = 2;

    public int circleCount { 
        get {
            return m_circleCount;
        }
        set {
            m_circleCount = Mathf.Max(value, 1);
            if(graphic != null) graphic.SetVerticesDirty(); 
        }
    }

    public int firstSample {
        get {
            return m_firstSample;
        }
        set {
            m_firstSample = Mathf.Max(value, 2);
            if (graphic != null) graphic.SetVerticesDirty();
        }
    }

    public int sampleIncrement {
        get {
            return m_sampleIncrement;
        }
        set {
            m_sampleIncrement = Mathf.Max(value, 1);
            if (graphic != null) graphic.SetVerticesDirty();
        }
    }

    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // This is the total number of copies over all rings: each ring has firstSample plus
        // sampleIncrement per earlier ring. With the defaults 4, 2 and 2 this gives (8 + 2) * 2 /
        // 2 = 10, that is 4 and 6.
        int vertexSampleCount = (m_firstSample * 2 + ((m_circleCount - 1) * m_sampleIncrement)) * m_circleCount / 2;
        int originalVertexCount = verts.Count;
        // Holds the original vertices plus one block of the same size for each sample copy, so
        // with the defaults that is 11 times the original count.
        int triangleCount = originalVertexCount * (vertexSampleCount + 1);

        if (verts.Capacity < triangleCount)
            verts.Capacity = triangleCount;

        int start = 0;
        int end = verts.Count;
        int currentSampleCount = m_firstSample;

        // Rings are spaced evenly out to effectDistance. With two rings, ring 1 sits at half the
        // distance and ring 2 at the full distance.
        float horizontalIncrement = (effectDistance.x / circleCount);
        float verticalIncrement = (effectDistance.y / circleCount);

        for (int circleIndex = 1; circleIndex <= m_circleCount; ++circleIndex)
        {
            float horizontalRadius = horizontalIncrement * circleIndex;
            float verticalRadius = verticalIncrement * circleIndex;

            float stepAngle = Mathf.PI * 2 / currentSampleCount;
            // Odd rings are turned by half a step so their samples don't line up with those of the
            // even rings. Ring 1 with 4 samples has 90 degree steps starting at 45 degrees.
            float offsetAngle = (circleIndex % 2) * stepAngle * 0.5f;

            for (int i = 0; i < currentSampleCount; ++i)
            {
                // Each ApplyShadow call adds another block of originalVertexCount vertices, and
                // start moves to the newest block so the next offset copy is made from it.
                int next = start + end;

                ApplyShadow(verts, effectColor, start, next, horizontalRadius * Mathf.Cos(offsetAngle), verticalRadius * Mathf.Sin(offsetAngle));

                start = next;
                offsetAngle += stepAngle;
            }

            currentSampleCount += m_sampleIncrement;
        }
    }
}
