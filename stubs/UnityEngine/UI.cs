// Stand-in of UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the controls keep
// their values and raise their events (a button's code listeners and the call its description
// binds); nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Controls keep their state in fields or setters, and UnityEventBase.Run passes each event
    /// first to the calls copied from a description, then to the code listeners. A call that throws
    /// is logged, so later calls still run. EventSystem tracks only the touched and selected
    /// objects.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);

    /// <summary>A call stored in a description: a method of a component, with an optional argument.</summary>
    public class PersistentCall
    {
        internal Component target; internal MethodInfo method; internal object arg;
        public PersistentCall(Component t, MethodInfo m, object a) { target = t; method = m; arg = a; }
        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null) return;
            var ps = method.GetParameters();
            object[] args = ps.Length == 0 ? null : arg != null ? new[] { arg } : dynamicArgs;
            try { method.Invoke(target, args); } catch (Exception e) { Engine.LogException(e); }
        }
    }

    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal void AddPersistent(PersistentCall c) { persistent.Add(c); }
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent)
                e.persistent.Add(new PersistentCall(map.TryGetValue(p.target, out var t) ? (Component)t : p.target, p.method, p.arg));
            return e;
        }
        protected void Run(Delegate listeners, object[] args)
        {
            foreach (var p in persistent.ToArray()) p.Invoke(args);
            if (listeners == null) return;
            foreach (var d in listeners.GetInvocationList())
            {
                try { d.DynamicInvoke(args); } catch (Exception e) { Engine.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction a) { calls += a; }
        public void RemoveListener(UnityAction a) { calls -= a; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke() { Run(calls, new object[0]); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> a) { calls += a; }
        public void RemoveListener(UnityAction<T0> a) { calls -= a; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke(T0 v) { Run(calls, new object[] { v }); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        UnityAction<T0, T1> calls;
        public void AddListener(UnityAction<T0, T1> a) { calls += a; }
        public void RemoveListener(UnityAction<T0, T1> a) { calls -= a; }
        public void RemoveAllListeners() { calls = null; }
        public void Invoke(T0 a, T1 b) { Run(calls, new object[] { a, b }); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem fallback;
        /// <summary>The scene's event system, or one the engine keeps when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                var es = FindObjectOfType<EventSystem>();
                if (es != null) return es;
                if (fallback == null) { var go = new GameObject("EventSystem"); DontDestroyOnLoad(go); fallback = go.AddComponent<EventSystem>(); }
                return fallback;
            }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public int pixelDragThreshold = 10;
        GameObject touched;
        /// <summary>Whether the touch began on the UI (an object under a canvas).</summary>
        public bool IsPointerOverGameObject(int id) { return touched != null && touched.GetComponentInParent<Canvas>() != null; }
        /// <summary>
        /// Only stores the object, whereas Unity's EventSystem also sends deselect and select
        /// events to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
        /// <summary>A touch begins on an object (null: it ended): the selectable it is on is
        /// selected when it can be pressed, else nothing is.</summary>
        internal void PointerDown(GameObject go)
        {
            touched = go;
            if (go == null) return;
            var s = go.GetComponentInParent<UI.Selectable>();
            currentSelectedGameObject = s != null && s.IsInteractable() ? s.gameObject : null;
        }
    }

    public class BaseEventData { public BaseEventData(EventSystem es) { } public GameObject selectedObject; }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem es) : base(es) { }
        public Vector2 position, delta, pressPosition;
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }

}

namespace UnityEngine.UI
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
    public class MaskableGraphic : Graphic { public bool maskable = true; }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public string text { get { return _text; } set { _text = value ?? ""; } }
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        public float lineSpacing = 1f;
        // No layout runs: a line of text is taken as half a font size wide per character.
        public float preferredWidth { get { return _text.Split('\n').Max(l => l.Length) * fontSize * 0.5f; } }
        public float preferredHeight { get { return _text.Split('\n').Length * fontSize * lineSpacing; } }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) { return new TextGenerationSettings { generationExtents = extents, fontSize = fontSize }; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Type type;
        /// <summary>
        /// A plain field with no clamp, unlike Unity's Image, whose fillAmount setter keeps the
        /// value between 0 and 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
        public float colorMultiplier;
    }
    public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite; }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        bool _interactable = true;
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors;
        public SpriteState spriteState;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
        public bool IsInteractable() { return _interactable && isActiveAndEnabled; }
        /// <summary>
        /// Empty here, unlike Unity, where Select makes this object the event system's selected
        /// one; Button.Press sets the selection itself.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>A press, as the player makes it: only when active and interactable.</summary>
        public bool Press()
        {
            if (!IsInteractable()) return false;
            EventSystem.current.SetSelectedGameObject(gameObject);
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool _isOn;
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && group != null) group.TurnOffOthers(this);
                onValueChanged.Invoke(value);
            }
        }
    }
    public class ToggleGroup : UIBehaviour
    {
        internal void TurnOffOthers(Toggle on)
        {
            foreach (var t in FindToggles()) if (t != on && t.group == this) t.isOn = false;
        }
        IEnumerable<Toggle> FindToggles() { return transform.root.GetComponentsInChildren<Toggle>(true); }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        public Direction direction;
        float _value;
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); }
            set { this.value = minValue + value * (maxValue - minValue); }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : Events.UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        /// <summary>
        /// Plain fields, so setting value or size neither clamps it to 0..1 nor raises
        /// onValueChanged, as Unity's Scrollbar properties do.
        /// </summary>
        public float value, size;
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class SubmitEvent : Events.UnityEvent<string> { }
        public class OnChangeEvent : Events.UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public LineType lineType;
        public bool isFocused { get; private set; }
        string _text = "";
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public void ActivateInputField() { isFocused = true; }
        /// <summary>The player types into the field and ends the edit.</summary>
        public void Type(string v) { ActivateInputField(); text = v; isFocused = false; onEndEdit.Invoke(_text); }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }
        public RectTransform content;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity;
        /// <summary>
        /// A plain field that moves nothing, unlike Unity's ScrollRect, where setting
        /// normalizedPosition moves the content.
        /// </summary>
        public Vector2 normalizedPosition;
    }

    public class Shadow : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1, -1); }
    public class Outline : Shadow { }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public struct TextGenerationSettings { public Vector2 generationExtents; public int fontSize; }
    /// <summary>Fits text to a width, a character being half a font size wide.</summary>
    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }
        public bool Populate(string text, TextGenerationSettings s)
        {
            int fit = s.fontSize > 0 ? (int)(s.generationExtents.x / (s.fontSize * 0.5f)) : text.Length;
            characterCountVisible = Math.Min(text.Length, Math.Max(0, fit));
            return true;
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world)
        {
            return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world;
        }
    }
}
