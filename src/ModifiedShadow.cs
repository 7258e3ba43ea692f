/*
 * Turns Shadow's mesh hook into a plain vertex list. The list is borrowed from ListPool and filled
 * with triangles, subclasses edit it through ModifyVertices, the mesh is rebuilt from it, and the
 * list is returned.
 */
using System.Collections.Generic;

public class ModifiedShadow : UnityEngine.UI.Shadow
{
    public override void ModifyMesh(UnityEngine.UI.VertexHelper vh)
    {
        if (!IsActive())
            return;

        var output = ListPool<UnityEngine.UIVertex>.Get();
        vh.GetUIVertexStream(output);
        ModifyVertices(output);

        // The old mesh is cleared first so that only the edited stream remains, and the list is
        // released only after its contents have been copied back.
        vh.Clear();
        vh.AddUIVertexTriangleStream(output);
        ListPool<UnityEngine.UIVertex>.Release(output);
    }

    public virtual void ModifyVertices(List<UnityEngine.UIVertex> verts) { }
}
