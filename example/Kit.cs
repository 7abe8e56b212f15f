/*
 * Helpers that build objects as a scene made in an editor would hold them. They make plain and UI
 * game objects; buttons, toggles and input fields wired with persistent listeners; vertical or
 * horizontal scroll views; and blank textures, sprites and materials. A UI object gets a
 * RectTransform whose world position is set straight to the given screen-pixel centre. Label,
 * Button, Toggle, Field, Raw and Scroll are all built on Ui, and Button and Field add a Text child
 * through Label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    /// <summary>
    /// What the engine's editor would do for a scene: objects, UI controls and their persistent
    /// calls, blank placeholder art. UI positions are screen pixels (origin bottom left), the centre
    /// of the element.
    /// </summary>
    public static class Kit
    {
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps the new object's local values under the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, bool active = true)
        {
            // Creating with typeof(RectTransform) makes the transform a RectTransform from the
            // start, so the cast below holds.
            var go = new GameObject(name, typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            if (parent != null) rt.SetParent(parent, false);
            // The position is set after parenting, and as a world position, so the centre lands on
            // the given pixels wherever the parent is.
            rt.position = new Vector3(x, y, 0);
            rt.sizeDelta = new Vector2(w, h);
            go.SetActive(active);
            return go;
        }

        public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float w = 160, float h = 30)
        {
            // Defaults to 160x30 with black text.
            Text t = Ui(name, parent, x, y, w, h).AddComponent<Text>();
            t.text = text;
            t.color = Color.black;
            return t;
        }

        /// <summary>A button whose click calls target.method (with the fixed argument, if any); the
        /// label, if given, is a Text child named name + "Text".</summary>
        public static Button Button(string name, Transform parent, Object target, string method, object argument = null, string label = null,
                                    float x = 0, float y = 0, float w = 120, float h = 40, bool active = true)
        {
            GameObject go = Ui(name, parent, x, y, w, h, active);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            // With a null target the button gets no call; the fixed argument is passed on every
            // click.
            if (target != null) b.onClick.AddPersistentListener(target, method, argument);
            // The label has the button's centre and size and becomes its only child, which Dialogs
            // relies on when it uses GetChild(0).
            if (label != null) Label(name + "Text", go.transform, label, x, y, w, h);
            return b;
        }

        public static void Call(Button b, Object target, string method, object argument = null)
        {
            b.onClick.AddPersistentListener(target, method, argument);
        }

        /// <summary>A toggle whose change calls target.method(isOn).</summary>
        public static Toggle Toggle(string name, Transform parent, Object target, string method, ToggleGroup group = null, bool on = false,
                                    float x = 0, float y = 0, float w = 120, float h = 40)
        {
            GameObject go = Ui(name, parent, x, y, w, h);
            go.AddComponent<Image>();
            Toggle t = go.AddComponent<Toggle>();
            // isOn and group are set before the listener is added, so setting the initial value
            // calls nothing.
            t.isOn = on;
            t.group = group;
            if (target != null) t.onValueChanged.AddPersistentListener(target, method);
            return t;
        }

        /// <summary>An input field whose end of editing calls target.method(text).</summary>
        public static InputField Field(string name, Transform parent, Object target, string method, string text = "",
                                       float x = 0, float y = 0, float w = 120, float h = 40)
        {
            GameObject go = Ui(name, parent, x, y, w, h);
            InputField f = go.AddComponent<InputField>();
            // textComponent is set before text, so the field has a Text to show the initial value;
            // the listener is added last.
            f.textComponent = Label(name + "Text", go.transform, text, x, y, w, h);
            f.text = text;
            if (target != null) f.onEndEdit.AddPersistentListener(target, method);
            return f;
        }

        public static RawImage Raw(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            return Ui(name, parent, x, y, w, h).AddComponent<RawImage>();
        }

        /// <summary>A vertical scroll view: name (ScrollRect) / name + "Content"; list templates go in
        /// the content, so the ScrollRect is two levels above them.</summary>
        public static Transform Scroll(string name, Transform parent, float x, float y, float w, float h, bool horizontal = false)
        {
            GameObject view = Ui(name, parent, x, y, w, h);
            ScrollRect sr = view.AddComponent<ScrollRect>();
            // Exactly one axis scrolls.
            sr.horizontal = horizontal;
            sr.vertical = !horizontal;
            // The content starts at the same place and size as the view.
            GameObject content = Ui(name + "Content", view.transform, x, y, w, h);
            sr.content = (RectTransform)content.transform;
            return content.transform;
        }

        public static Texture2D Blank(string name, int w, int h, Color c)
        {
            var t = new Texture2D(w, h) { name = name };
            // Fills all w·h pixels with the one colour, converted to Color32.
            t.SetPixels32(Enumerable.Repeat((Color32)c, w * h).ToArray());
            return t;
        }

        public static Sprite BlankSprite(string name, Color c)
        {
            Texture2D t = Blank(name, 8, 8, c);
            // The sprite covers the whole 8x8 texture.
            Sprite s = Sprite.Create(t, new Rect(0, 0, 8, 8), new Vector2(4, 4));
            s.name = name;
            return s;
        }

        public static Material Blank(string name, Color c, string shader = "Standard")
        {
            // The shader is looked up by name, with "Standard" as the default.
            var m = new Material(Shader.Find(shader)) { name = name };
            m.color = c;
            return m;
        }

        /// <summary>A visible part with no collider (a handle, a backdrop).</summary>
        public static GameObject Mesh(string name, Transform parent, Vector3 position, Vector3 scale, Material m)
        {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            // The collider is removed at once, so the part has only a mesh and a renderer.
            Object.DestroyImmediate(go.GetComponent<BoxCollider>());
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.transform.localScale = scale;
            go.GetComponent<Renderer>().sharedMaterial = m;
            return go;
        }

        /// <summary>
        /// Returns the items as a new array, in the order given.
        /// </summary>
        public static T[] All<T>(params T[] items) { return items.ToArray(); }
    }
}
