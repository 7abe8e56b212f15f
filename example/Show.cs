/*
 * Produces the text of the show command. Print walks active objects depth first, either from every
 * root in Host.Roots or from one object found by Commands.Find, and writes one line for each,
 * indented two spaces per level, from Describe. Describe lists the name and one entry per
 * recognised component, formatted by F, V, C and Tex. A full listing also sums up the GL
 * primitives, active vector lines and GUI labels held by Host.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    /// <summary>
    /// "show": the active objects, indented by depth, each with its texts, images, controls,
    /// renderers and position; then what GL, the vector lines and GUI were given in the last frame.
    /// </summary>
    public static class Show
    {
        public static IEnumerable<GameObject> Roots() { return Host.Roots; }

        public static IEnumerable<GameObject> Active(GameObject root)
        {
            // An inactive object is skipped together with its whole subtree, since
            // activeInHierarchy is false for all of its descendants; a null root yields nothing.
            if (root == null || !root.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform child in root.transform)
                foreach (GameObject g in Active(child.gameObject)) yield return g;
        }

        public static void Print(TextWriter o, string name)
        {
            if (name != null)
            {
                GameObject root = Commands.Find(name);
                // Indentation is relative to the named object, so it prints at column 0 and its
                // children at 2; objects with a RectTransform also get their world x,y.
                int baseDepth = Depth(root);
                foreach (GameObject g in Active(root))
                    o.WriteLine(new string(' ', 2 * (Depth(g) - baseDepth)) + Describe(g) + (g.transform is RectTransform rt ? "  at " + F(rt.position.x) + "," + F(rt.position.y) : ""));
                return;
            }
            foreach (GameObject r in Roots())
                foreach (GameObject g in Active(r)) o.WriteLine(new string(' ', 2 * Depth(g)) + Describe(g));
            var lines = Host.GLPrimitives.Where(p => p.mode == GL.LINES).ToList();
            // Primitives whose mode is GL.LINES count as lines and all others as triangle sets;
            // nothing is printed when no primitive was recorded.
            if (Host.GLPrimitives.Count > 0)
                o.WriteLine("GL: " + lines.Count + " lines, " + (Host.GLPrimitives.Count - lines.Count) + " triangle sets");
            var vectors = Vectrosity.VectorLine.liveLines.Where(l => l.active).ToList();
            if (vectors.Count > 0)
                o.WriteLine("vector lines: " + vectors.Count + " (" + vectors.Count(l => l.color == Color.yellow) + " yellow)");
            foreach (var label in Host.GuiLabels) o.WriteLine("GUI label \"" + label.Value + "\"");
        }

        /// <summary>
        /// Counts ancestors, so a root has depth 0.
        /// </summary>
        static int Depth(GameObject g) { int d = 0; for (Transform t = g.transform.parent; t != null; t = t.parent) d++; return d; }

        /// <summary>
        /// At most two decimals, with trailing zeros dropped: 2 prints as 2, 0.5 as 0.5, and 1.234
        /// as 1.23.
        /// </summary>
        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
        static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }
        /// <summary>
        /// Alpha is shown only when it is below 1: opaque red prints (1,0,0), half-transparent red
        /// (1,0,0,0.5).
        /// </summary>
        static string C(Color c) { return "(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + (c.a < 1 ? "," + F(c.a) : "") + ")"; }
        /// <summary>
        /// A missing texture prints -, and an unnamed one prints only its size, such as 160x120.
        /// </summary>
        static string Tex(Texture t) { return t == null ? "-" : (string.IsNullOrEmpty(t.name) ? "" : t.name + " ") + t.width + "x" + t.height; }

        public static string Describe(GameObject g)
        {
            var parts = new List<string> { g.name };
            // The chain is else-if, so each component adds at most one entry, from the first type
            // it matches; unlisted components add nothing.
            foreach (Component c in g.GetComponents<Component>())
            {
                // Newlines are escaped so each object stays on one output line; the colour is
                // shown only when it is neither white nor black.
                if (c is Text text) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"" + (text.color != Color.white && text.color != Color.black ? " " + C(text.color) : ""));
                else if (c is InputField field) parts.Add("field \"" + field.text + "\"" + (field.interactable ? "" : " disabled"));
                else if (c is RawImage raw) parts.Add("image " + Tex(raw.texture) + " size " + F(raw.rectTransform.sizeDelta.x) + "x" + F(raw.rectTransform.sizeDelta.y) + (raw.color != Color.white ? " tint " + C(raw.color) : ""));
                else if (c is Image image) { if (image.sprite != null) parts.Add("sprite " + image.sprite.name); if (image.color != Color.white) parts.Add("tint " + C(image.color)); }
                else if (c is Button button) parts.Add("[button" + (button.interactable ? "" : " disabled") + (button.enabled ? "" : " off") + (button.colors.normalColor != Color.white ? " " + C(button.colors.normalColor) : "") + "]");
                else if (c is Toggle toggle) parts.Add("[toggle " + (toggle.isOn ? "on" : "off") + "]");
                else if (c is Scrollbar bar) parts.Add("scrollbar size " + F(bar.size) + " steps " + bar.numberOfSteps);
                else if (c is Renderer r)
                {
                    // sharedMaterial is read so that describing a renderer does not give it its
                    // own material copy.
                    Material m = r.sharedMaterial;
                    parts.Add((r.enabled ? "" : "hidden ") + "material " + (m == null ? "-" : m.name + " color " + C(m.color) + " texture " + Tex(m.mainTexture)));
                }
                else if (c is Camera cam) parts.Add("camera" + (cam.enabled ? "" : " off") + (cam.CompareTag("MainCamera") ? " main" : "") + " fov " + F(cam.fieldOfView));
                else if (c is SelectableObject) parts.Add("piece");
                else if (c is Animator anim) parts.Add("triggers [" + string.Join(",", new[] { "start", "out" }.Where(anim.GetTriggerState)) + "]");
                else if (c is HighlightingSystem.Highlighter h) parts.Add("highlight " + h.mode + " " + C(h.color) + (h.occluder ? " occluder" : "") + (h.seeThrough ? " see-through" : ""));
                else if (c is ScrollRect sr) parts.Add("scroll " + F(sr.normalizedPosition.x) + "," + F(sr.normalizedPosition.y));
                else if (c is LayoutElement le) parts.Add("layout min " + F(le.minHeight) + " preferred " + F(le.preferredHeight));
                else if (c is LayoutGroup lg) parts.Add("padding " + lg.padding.left + "," + lg.padding.top);
            }
            // Non-UI objects that have a renderer, camera, piece or light also get world position,
            // Euler rotation in degrees, and lossy scale when it is not one.
            if (!(g.transform is RectTransform) && (g.GetComponent<Renderer>() != null || g.GetComponent<Camera>() != null || g.GetComponent<SelectableObject>() != null || g.GetComponent<Light>() != null))
                parts.Add("at " + V(g.transform.position) + " rot " + V(g.transform.eulerAngles) + (g.transform.lossyScale != Vector3.one ? " scale " + V(g.transform.lossyScale) : ""));
            return string.Join("  ", parts);
        }
    }
}
