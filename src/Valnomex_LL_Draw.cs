/*
 * Draws with Unity's immediate-mode GL calls: a floor grid, closed outlines made of thin lines or
 * flat strips, and single lines. Each drawing method first makes sure the shared vertex-coloured
 * material exists, sets its pass, and wraps its GL calls in PushMatrix and PopMatrix. The outline
 * methods call a line method once per edge.
 */
using UnityEngine;

public static class Valnomex_LL_Draw
{
    public static Material lineMaterial;

    private static void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            // Built from inline shader source with alpha blending, depth writes on and no culling;
            // vertex colours are bound so that GL.Color takes effect.
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                "SubShader { Pass { " +
                "    Blend SrcAlpha OneMinusSrcAlpha " +
                "    ZWrite On Cull Off Fog { Mode Off } " +
                "    BindChannels {" +
                "      Bind \"vertex\", vertex Bind \"color\", color }} } }");
            // HideAndDontSave keeps the material and shader hidden, unsaved and out of
            // unused-asset unloading.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    // will draw a grid
    public static void DrawFloorGrid(int grid_size, float grid_step, float distance_from_zero, Color color_main, Color color_secondary)
    {
        // A zero step would make the loop bound grid_size / grid_step infinite.
        if (grid_step <= 0)
        {
            return;
        }

        CreateLineMaterial();
        lineMaterial.SetPass(0);
        GL.PushMatrix();

        float half = grid_size * 0.5f;
        float gap = 0;
        Color lineColor = color_main;

        // Example: grid_size 10 with grid_step 1 gives i from 0 to 10, so 11 lines run each way
        // from -5 to 5.
        for (int i = 0; i <= grid_size / grid_step; i++)
        {
            float lift = 0;
            // gap counts down from 10, so lines at i = 0, 10, 20 and so on get color_main and a
            // 0.01 lift above the secondary lines.
            if (gap == 0)
            {
                lineColor = color_main;
                gap = 10;
                lift = 0.01f;
            }
            else
            {
                lineColor = color_secondary;
            }

            float step = i * grid_step;
            step -= half;

            // The first line runs along Z at x = step, and the second runs along X at z = step.
            Vector3 lineStart = new Vector3(step, lift + distance_from_zero, -half);
            Vector3 lineEnd = new Vector3(step, lift + distance_from_zero, half);

            GL.Begin(GL.LINES);
            GL.Color(lineColor);
            GL.Vertex3(lineStart.x, lineStart.y, lineStart.z);
            GL.Vertex3(lineEnd.x, lineEnd.y, lineEnd.z);
            GL.End();

            lineStart = new Vector3(-half, lift + distance_from_zero, step);
            lineEnd = new Vector3(half, lift + distance_from_zero, step);

            GL.Begin(GL.LINES);
            GL.Color(lineColor);
            GL.Vertex3(lineStart.x, lineStart.y, lineStart.z);
            GL.Vertex3(lineEnd.x, lineEnd.y, lineEnd.z);
            GL.End();

            gap--;
        }

        GL.PopMatrix();
    }

    public static void DrawRect(Vector3[] pointlist, Color color_main, Color color_secondary)
    {
        // The last point joins back to the first to close the outline; a single point draws a
        // zero-length line.
        for (int i = 0; i < pointlist.Length; i++)
        {
            Vector3 pa = pointlist[i];
            int nextIndex = i + 1;
            if (i == pointlist.Length - 1)
            {
                nextIndex = 0;
            }
            Vector3 pb = pointlist[nextIndex];

            DrawLine(pa, pb, color_main);
        }
    }


    public static void DrawRect(Vector3[] pointlist, float t1, float t2, Color color_main, Color color_secondary, bool isGround)
    {
        for (int i = 0; i < pointlist.Length; i++)
        {
            Vector3 pa = pointlist[i];
            int nextIndex = i + 1;
            if (i == pointlist.Length - 1)
            {
                nextIndex = 0;
            }
            Vector3 pb = pointlist[nextIndex];

            DrawLine(pa, pb, t1, t2, color_main, isGround);
        }
    }

    /// <summary>
    /// Draws a flat strip as two triangles, t1 wide at start and t2 wide at end. It lies in the XZ
    /// plane at start.y when isGround, and otherwise in the XY plane at start.z.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, float t1, float t2, Color color, bool isGround)
    {
        CreateLineMaterial();
        lineMaterial.SetPass(0);
        GL.PushMatrix();

        float x1 = start.x;
        float x2 = end.x;
        float z1 = start.z;
        float z2 = end.z;
        // Off the ground, z1 and z2 hold y values, so the same math works in the XY plane.
        if (!isGround)
        {
            z1 = start.y;
            z2 = end.y;
        }

        float angle = Mathf.Atan2(z2 - z1, x2 - x1);

        // The offset (sin, cos) is perpendicular to the direction (cos, sin). Example on the
        // ground: start (0,0,0), end (2,0,0) and t1 = t2 = 0.2 give w 0, h 0.1 and x,z corners
        // (0,-0.1), (2,-0.1), (2,0.1), (0,0.1).
        float w1 = t1 / 2 * Mathf.Sin(angle);
        float h1 = t1 / 2 * Mathf.Cos(angle);

        float w2 = t2 / 2 * Mathf.Sin(angle);
        float h2 = t2 / 2 * Mathf.Cos(angle);

        Vector2 c1 = new Vector2(x1 + w1, z1 - h1);
        Vector2 c2 = new Vector2(x2 + w2, z2 - h2);
        Vector2 c3 = new Vector2(x2 - w2, z2 + h2);
        Vector2 c4 = new Vector2(x1 - w1, z1 + h1);

        GL.Begin(GL.TRIANGLES);
        GL.Color(color);

        if (isGround)
        {
            // Every vertex uses start.y, so the strip stays flat even when end.y differs.
            GL.Vertex3(c1.x, start.y, c1.y);
            GL.Vertex3(c2.x, start.y, c2.y);
            GL.Vertex3(c3.x, start.y, c3.y);
            GL.Color(color);
            GL.Vertex3(c3.x, start.y, c3.y);
            GL.Vertex3(c4.x, start.y, c4.y);
            GL.Vertex3(c1.x, start.y, c1.y);
        }
        else
        {
            GL.Vertex3(c1.x, c1.y, start.z);
            GL.Vertex3(c2.x, c2.y, start.z);
            GL.Vertex3(c3.x, c3.y, start.z);
            GL.Color(color);
            GL.Vertex3(c3.x, c3.y, start.z);
            GL.Vertex3(c4.x, c4.y, start.z);
            GL.Vertex3(c1.x, c1.y, start.z);
        }

        GL.End();
        GL.PopMatrix();
    }

    // This will draw a line
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        CreateLineMaterial();
        lineMaterial.SetPass(0);
        GL.PushMatrix();

        GL.Begin(GL.LINES);
        GL.Color(color);
        GL.Vertex3(start.x, start.y, start.z);
        GL.Vertex3(end.x, end.y, end.z);
        GL.End();
        GL.PopMatrix();
    }
}
