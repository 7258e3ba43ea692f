// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Text and Image: UI components that keep their text,
// sprite and colour. When its vertices are marked dirty a graphic rebuilds its mesh in LateUpdate (as the
// canvas would before drawing): one quad over its rectangle, then every mesh effect on the object
// (Shadow, Outline8...) modifies it. The result stays in meshVertices.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        private Color colorField = Color.white;
        private bool verticesDirty = true;
        private List<UIVertex> built = new List<UIVertex>();

        public Color color
        {
            get { return colorField; }
            set
            {
                colorField = value;
                SetVerticesDirty();
            }
        }

        // the triangle stream of the last rebuilt mesh: three vertices per triangle
        public List<UIVertex> meshVertices
        {
            get { return built; }
        }

        public void SetVerticesDirty()
        {
            verticesDirty = true;
        }

        protected virtual void OnEnable()
        {
            SetVerticesDirty();
        }

        protected virtual void LateUpdate()
        {
            if (!verticesDirty)
                return;
            verticesDirty = false;
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(vh);
            vh.GetUIVertexStream(built);
        }

        // a quad over the rectangle in the graphic's colour
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            RectTransform rt = transform as RectTransform;
            Rect r = rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
            UIVertex v = new UIVertex();
            v.color = colorField;
            v.position = new Vector3(r.x, r.y, 0f);
            vh.AddVert(v);
            v.position = new Vector3(r.x, r.y + r.height, 0f);
            vh.AddVert(v);
            v.position = new Vector3(r.x + r.width, r.y + r.height, 0f);
            vh.AddVert(v);
            v.position = new Vector3(r.x + r.width, r.y, 0f);
            vh.AddVert(v);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string textField = "";

        public string text
        {
            get { return textField; }
            set
            {
                textField = value;
                SetVerticesDirty();
            }
        }
    }

    public class Image : MaskableGraphic
    {
        private Sprite spriteField;

        public Sprite sprite
        {
            get { return spriteField; }
            set
            {
                spriteField = value;
                SetVerticesDirty();
            }
        }
    }
}
