// Stand-in of Vectrosity: vector lines keep their points, colours, width, material and the
// canvas they belong to; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    /// <summary>
    /// Enums and a VectorLine class that keeps a line's points, colours, width and style, puts its
    /// RectTransform under one shared canvas made on first use, counts Draw calls in DrawCount and
    /// writes cubic Bezier points into its own point list.
    /// </summary>
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        static Canvas shared_canvas;
        static Camera camera3d;
        public string name;
        public List<Vector3> points3;
        public List<Vector2> points2;
        public List<Color32> colors = new List<Color32>();
        public Color32 color = Color.white;
        public LineType lineType;
        public float lineWidth;
        public Material material;
        public int layer;
        public bool active = true;
        public Texture texture;
        public Joins joins;
        public Transform drawTransform;
        /// <summary>Times the line was drawn.</summary>
        public int DrawCount;

        public VectorLine(string name, List<Vector3> points, float width, LineType type)
        {
            this.name = name; points3 = points; lineWidth = width; lineType = type;
            int n = points.Capacity;
            for (int i = points.Count; i < n; i++) points.Add(Vector3.zero);
        }
        public VectorLine(string name, List<Vector2> points, float width, LineType type)
        {
            this.name = name; points2 = points; lineWidth = width; lineType = type;
        }
        public VectorLine(string name, List<Vector3> points, float width) : this(name, points, width, LineType.Discrete) { }
        public VectorLine(string name, List<Vector2> points, float width) : this(name, points, width, LineType.Discrete) { }

        /// <summary>The canvas all lines share, made when first asked for.</summary>
        public static Canvas canvas
        {
            get
            {
                if (shared_canvas == null)
                {
                    var go = new GameObject("VectorCanvas");
                    shared_canvas = go.AddComponent<Canvas>();
                }
                return shared_canvas;
            }
        }
        RectTransform rect_transform;
        /// <summary>The line's object, under the shared canvas until the game moves it.</summary>
        public RectTransform rectTransform
        {
            get
            {
                if (rect_transform == null)
                {
                    var go = new GameObject(name);
                    go.transform.SetParent(canvas.transform, false);
                    rect_transform = (RectTransform)go.transform;
                }
                return rect_transform;
            }
        }
        public static void SetCamera3D(Camera c) { camera3d = c; }
        public static void Destroy(ref VectorLine line) { if (line != null) line.Drop(); line = null; }
        public static void Destroy(List<VectorLine> lines)
        {
            if (lines == null) return;
            foreach (var l in lines) l.Drop();
            lines.Clear();
        }
        void Drop() { if (rect_transform != null) Object.Destroy(rect_transform.gameObject); }

        public void SetColor(Color c) { color = c; colors.Clear(); }
        /// <summary>
        /// Here the index is ignored and the colour of the whole line changes. Vectrosity's
        /// SetColor with an index colours only the segment at that index.
        /// </summary>
        public void SetColor(Color c, int index) { color = c; }
        public void SetWidth(float w) { lineWidth = w; }
        public void Draw() { DrawCount++; }
        public void Draw3D() { DrawCount++; }

        /// <summary>A cubic Bezier curve of the given segments, written as discrete pairs from index.</summary>
        public void MakeCurve(Vector3 p0, Vector3 c0, Vector3 p1, Vector3 c1, int segments, int index)
        {
            Vector3 prev = p0;
            int k = index;
            for (int s = 1; s <= segments; s++)
            {
                float t = (float)s / segments, u = 1 - t;
                Vector3 p = u * u * u * p0 + 3 * u * u * t * c0 + 3 * u * t * t * c1 + t * t * t * p1;
                if (lineType == LineType.Discrete) { Set(k++, prev); Set(k++, p); }
                else Set(k++, p);
                prev = p;
            }
        }
        void Set(int i, Vector3 p)
        {
            if (points3 != null) { while (points3.Count <= i) points3.Add(Vector3.zero); points3[i] = p; }
            else { while (points2.Count <= i) points2.Add(Vector2.zero); points2[i] = p; }
        }
    }
}
