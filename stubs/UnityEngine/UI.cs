// Stand-in for the engine's UI components, events and immediate-mode GUI. No layout or drawing is
// rebuilt: components keep their state, buttons and toggles fire their events, and GUI calls are
// kept for the frame (Host.GuiLabels) so a run can show them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex { }

    public class GUIStyle { }
    public sealed class GUILayoutOption
    {
        internal readonly float value;
        internal GUILayoutOption(float value) { this.value = value; }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { Host.GuiLabels.Add(new KeyValuePair<Rect, string>(position, text)); }
    }

    public static class GUILayout
    {
        static float nextY;
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(height); }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { nextY = 0; return scrollPosition; }
        public static void EndScrollView() { }
        /// <summary>
        /// Style and options are ignored: each label gets a fixed 400x20 rect, placed 20 units
        /// below the one before it since the last BeginScrollView, whereas Unity sizes and places
        /// it through its layout pass.
        /// </summary>
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Host.GuiLabels.Add(new KeyValuePair<Rect, string>(new Rect(0, nextY, 400, 20), text));
            nextY += 20;
        }
    }
}

namespace UnityEngine.Events
{
    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }

    /// <summary>A call set up in the scene: a target, a method name and, unless it takes the event's
    /// own argument, a fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal bool m_BoolArgument;

        internal object Argument
        {
            get
            {
                switch (m_Mode)
                {
                    case PersistentListenerMode.Object: return m_ObjectArgument;
                    case PersistentListenerMode.Int: return m_IntArgument;
                    case PersistentListenerMode.Float: return m_FloatArgument;
                    case PersistentListenerMode.String: return m_StringArgument;
                    case PersistentListenerMode.Bool: return m_BoolArgument;
                    default: return null;
                }
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Scene set-up (the host): a call of target.method with the event's argument.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_Mode = PersistentListenerMode.EventDefined });
        }
        /// <summary>Scene set-up (the host): a call of target.method with a fixed argument (null: none).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            var call = new PersistentCall { m_Target = target, m_MethodName = methodName, m_Mode = PersistentListenerMode.Void };
            if (argument is Object o) { call.m_Mode = PersistentListenerMode.Object; call.m_ObjectArgument = o; }
            else if (argument is string s) { call.m_Mode = PersistentListenerMode.String; call.m_StringArgument = s; }
            else if (argument is bool b) { call.m_Mode = PersistentListenerMode.Bool; call.m_BoolArgument = b; }
            else if (argument is int i) { call.m_Mode = PersistentListenerMode.Int; call.m_IntArgument = i; }
            else if (argument is float f) { call.m_Mode = PersistentListenerMode.Float; call.m_FloatArgument = f; }
            m_PersistentCalls.Add(call);
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null) continue;
                object[] args = call.m_Mode == PersistentListenerMode.EventDefined ? eventArgs
                    : call.m_Mode == PersistentListenerMode.Void ? new object[0] : new[] { call.Argument };
                MethodInfo m = Host.FindMethod(call.m_Target.GetType(), call.m_MethodName, args.Length);
                if (m == null) { Debug.LogError("Missing method " + call.m_MethodName + " on " + call.m_Target); continue; }
                ParameterInfo[] ps = m.GetParameters();
                m.Invoke(call.m_Target, args.Select((a, i) => Host.ConvertArgument(a, ps[i].ParameterType)).ToArray());
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent(new object[0]);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public override string ToString() { return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")"; }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>
    /// Image keeps Graphic's empty SetNativeSize in this stub, while Unity's Image sizes itself to
    /// its sprite.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        /// <summary>Takes the texture's own size.</summary>
        public override void SetNativeSize()
        {
            if (m_Texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>
        /// Reads only the flag, unlike Unity, which also returns false when a parent CanvasGroup
        /// blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        /// <summary>A user's click: only on an active, enabled and interactable button.</summary>
        public void Press()
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Turning off the only toggle that is on in a group that forbids all-off succeeds
                // here, unlike Unity, which keeps it on; the group's own active state is not
                // checked before the group is notified.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                m_OnValueChanged.Invoke(value);
            }
        }
        /// <summary>A user's click: flips the toggle, but one left on in a group that can't be all
        /// off stays on.</summary>
        public void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return;
            isOn = !m_IsOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        public void NotifyToggleOn(Toggle toggle)
        {
            // Scans the toggles FindObjectsOfType returns and matches them by group, where Unity
            // goes through the toggles registered with the group and throws when the given toggle
            // is not one of them.
            foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
                if (t != toggle && t.group == this) t.isOn = false;
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value, m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; } }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        [SerializeField] RectTransform m_Content;
        [SerializeField] Vector2 m_NormalizedPosition;
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        /// <summary>
        /// The position is only stored; Unity reads and writes it through the content's place in
        /// the viewport, so setting it here moves nothing.
        /// </summary>
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }
        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Text m_TextComponent;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public string text
        {
            get { return m_Text; }
            // No character limit, content type or line type is applied, unlike Unity's InputField.
            set
            {
                string v = value ?? string.Empty;
                if (v == m_Text) return;
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }
    public class Outline : Shadow { }
}
