// Stand-in for the Vectrosity plug-in's VectorLine: it keeps its points (MakeSpline fills them along
// a Catmull-Rom spline through the points given), colour and state; drawing is a renderer's and is
// not rebuilt. Live lines are listed in VectorLine.liveLines so a run can show them.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        public static readonly List<VectorLine> liveLines = new List<VectorLine>();

        public string name;
        public Vector3[] points3;
        public Material material;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Color color = Color.white;
        public bool active = true;
        public int drawCount;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points3 = points;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            liveLines.Add(this);
        }

        public void SetColor(Color c) { color = c; }
        /// <summary>
        /// This only counts the call. Vectrosity's Draw3D builds the line's mesh in 3D space and
        /// shows it, while here no mesh is built or updated.
        /// </summary>
        public void Draw3D() { drawCount++; }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null) liveLines.Remove(line);
            line = null;
        }

        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
        {
            int n = splinePoints.Length;
            if (n == 0 || points3 == null || points3.Length == 0) return;
            int count = Mathf.Min(segments + 1, points3.Length);
            int spans = loop ? n : n - 1;
            for (int i = 0; i < count; i++)
            {
                float u = spans <= 0 ? 0 : (float)i / segments * spans;
                int k = Mathf.Min(Mathf.FloorToInt(u), Mathf.Max(spans - 1, 0));
                float t = u - k;
                points3[i] = CatmullRom(Point(splinePoints, k - 1, loop), Point(splinePoints, k, loop),
                    Point(splinePoints, k + 1, loop), Point(splinePoints, k + 2, loop), t);
            }
        }

        static Vector3 Point(Vector3[] p, int i, bool loop)
        {
            if (loop) return p[((i % p.Length) + p.Length) % p.Length];
            return p[Mathf.Clamp(i, 0, p.Length - 1)];
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
        }
    }
}
