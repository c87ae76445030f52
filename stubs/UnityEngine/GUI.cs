// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUIUtility, GUIText, Event): nothing is drawn; each frame runs
// the OnGUI passes (GUIScreen), keeping the labels, buttons and toggles drawn; a button or toggle is pressed only when the host names it, else each call
// returns what the caller passed or the default (Button false, Toggle its value, TextField its text, scroll views their position).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12 }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
            richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
            font = other.font; clipping = other.clipping; imagePosition = other.imagePosition;
            // Only the normal state and the listed settings are copied. The hover, active, focused
            // and onNormal states, and padding, margin and border, start fresh. Unity's copy
            // constructor copies all of them.
            normal.textColor = other.normal.textColor; normal.background = other.normal.background;
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
        /// <summary>
        /// This makes a new empty style that only carries the name. Unity's conversion looks the
        /// name up in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public int clipping { get; set; }
        public ImagePosition imagePosition { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public float lineHeight { get { return fontSize > 0 ? fontSize : 16f; } }
        /// <summary>
        /// Width is estimated as half a line height per character, with no font measuring, unlike
        /// Unity. For example, "Hello" with fontSize 0 gives 5 × 16 × 0.5 = 40 wide and 16 high.
        /// CalcHeight ignores the width and always gives one line.
        /// </summary>
        public Vector2 CalcSize(GUIContent content) { int n = content != null && content.text != null ? content.text.Length : 0; return new Vector2(n * lineHeight * 0.5f, lineHeight); }
        public float CalcHeight(GUIContent content, float width) { return lineHeight; }
    }

    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(""); } }
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { if (src != null) { text = src.text; image = src.image; tooltip = src.tooltip; } }
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public sealed class GUISkin : Object
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        /// <summary>
        /// This returns a new empty style with that name, even for "button" or "label". Unity
        /// returns the skin's own style of that name.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
    }

    public class GUI
    {
        private static GUISkin s_Skin;
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = new GUISkin()); } set { s_Skin = value; } }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static string tooltip { get; set; } = "";

        public static void Label(Rect position, string text) { GUIScreen.Draw("label", text); }
        public static void Label(Rect position, string text, GUIStyle style) { GUIScreen.Draw("label", text); }
        public static void Label(Rect position, GUIContent content) { GUIScreen.Draw("label", content == null ? null : content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIScreen.Draw("label", content == null ? null : content.text); }
        public static void Label(Rect position, Texture image) { GUIScreen.Draw("label", null); }
        public static void Box(Rect position, string text) { GUIScreen.Draw("label", text); }
        public static void Box(Rect position, string text, GUIStyle style) { GUIScreen.Draw("label", text); }
        public static void Box(Rect position, GUIContent content) { GUIScreen.Draw("label", content == null ? null : content.text); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return GUIScreen.Control("button", text, false); }
        public static bool Button(Rect position, string text, GUIStyle style) { return GUIScreen.Control("button", text, false); }
        public static bool Button(Rect position, GUIContent content) { return GUIScreen.Control("button", content == null ? null : content.text, false); }
        /// <summary>
        /// An image-only button or toggle has no text, so GUIScreen.Press cannot reach it. It
        /// always returns false, or the value passed, whereas Unity's can be clicked.
        /// </summary>
        public static bool Button(Rect position, Texture image) { return GUIScreen.Control("button", null, false); }
        public static bool Toggle(Rect position, bool value, string text) { return GUIScreen.Control("toggle", text, value); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return GUIScreen.Control("toggle", text, value); }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        public static string TextArea(Rect position, string text) { return text; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() { return ""; }
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUIScreen.Draw("label", text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUIScreen.Draw("label", text); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUIScreen.Draw("label", content == null ? null : content.text); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUIScreen.Draw("label", content == null ? null : content.text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUIScreen.Draw("label", null); }
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUIScreen.Draw("label", null); }
        public static void Box(string text, params GUILayoutOption[] options) { GUIScreen.Draw("label", text); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUIScreen.Draw("label", text); }
        public static void Box(GUIContent content, params GUILayoutOption[] options) { GUIScreen.Draw("label", content == null ? null : content.text); }
        public static void Box(Texture image, params GUILayoutOption[] options) { GUIScreen.Draw("label", null); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUIScreen.Control("button", text, false); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIScreen.Control("button", text, false); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUIScreen.Control("button", content == null ? null : content.text, false); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUIScreen.Control("button", content == null ? null : content.text, false); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return GUIScreen.Control("button", null, false); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUIScreen.Control("button", null, false); }
        /// <summary>
        /// This is always false, is not recorded, and cannot be pressed through GUIScreen.Press.
        /// Unity returns true while the button is held.
        /// </summary>
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return false; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUIScreen.Control("toggle", text, value); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUIScreen.Control("toggle", text, value); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUIScreen.Control("toggle", content == null ? null : content.text, value); }
        public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) { return GUIScreen.Control("toggle", null, value); }
        /// <summary>
        /// Toolbar and SelectionGrid record nothing and always return the selection passed in.
        /// Unity returns the clicked index.
        /// </summary>
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return selected; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return text; }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return password; }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static float VerticalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1f : 0f); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand ? 1f : 0f); }
    }

    public class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
        /// <summary>
        /// Both conversions ignore GUI.matrix and any group offset. Unity applies them.
        /// </summary>
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
        /// <summary>
        /// This returns normally, so the OnGUI code after it keeps running. Unity throws to abort
        /// the current GUI pass.
        /// </summary>
        public static void ExitGUI() { }
    }

    // The GUI event being processed; with no OnGUI pass it stays a plain Layout event.
    public sealed class Event
    {
        private static Event s_Current = new Event();
        public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(); } }

        public Event() { }
        /// <summary>
        /// Only the type, mouse position, key code, character, button and click count are copied.
        /// Delta and the shift, control, alt and command flags keep their defaults, while Unity's
        /// copy keeps them.
        /// </summary>
        public Event(Event other) { if (other != null) { type = other.type; mousePosition = other.mousePosition; keyCode = other.keyCode; character = other.character; button = other.button; clickCount = other.clickCount; } }

        public EventType type { get; set; } = EventType.Layout;
        /// <summary>
        /// After Use this becomes Used along with type. Unity's rawType keeps the original event
        /// type.
        /// </summary>
        public EventType rawType { get { return type; } }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool command { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
        public void Use() { type = EventType.Used; }
    }

    // Unity 5's on-screen text element (a Behaviour): keeps its text and settings.
    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Material material { get; set; } = new Material();
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Vector2 pixelOffset { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool richText { get; set; } = true;
    }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    /// <summary>One label, button or toggle drawn by an OnGUI pass, with the object whose OnGUI drew it.</summary>
    public struct GUIControl
    {
        public string kind;
        public string text;
        public bool on;
        public GameObject owner;
    }

    /// <summary>The OnGUI passes of a frame, run as Unity runs them after LateUpdate: Layout, then each input event (a press the host
    /// gave: MouseUp) and Repaint, each after its own Layout. Keeps what the last Repaint drew; the host presses a button by its text.</summary>
    public static class GUIScreen
    {
        static List<GUIControl> drawing;
        static GameObject owner;
        static string pressText;
        static int pressNth, pressSeen;

        /// <summary>What the last Repaint pass drew, in order.</summary>
        public static List<GUIControl> Drawn { get; private set; } = new List<GUIControl>();

        /// <summary>Whether the last press reached its control.</summary>
        public static bool Pressed { get; private set; }

        /// <summary>The n-th (from 1) button or toggle with that text is pressed in the next frame's OnGUI.</summary>
        public static void Press(string text, int nth)
        {
            pressText = text;
            pressNth = nth;
            Pressed = false;
        }

        internal static void Run()
        {
            if (pressText != null)
            {
                Pass(EventType.MouseUp);
                pressText = null;
            }
            Pass(EventType.Repaint);
            Event.current = new Event();
        }

        static void Pass(EventType type)
        {
            foreach (var eventType in new[] { EventType.Layout, type })
            {
                Event.current = new Event { type = eventType };
                pressSeen = 0;
                if (eventType == EventType.Repaint) drawing = new List<GUIControl>();
                foreach (var mb in World.behaviours.ToArray())
                    if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Messages.Find(mb.GetType(), "OnGUI") != null)
                    {
                        owner = mb.gameObject;
                        Messages.Call(mb, "OnGUI");
                    }
                if (eventType == EventType.Repaint) Drawn = drawing;
                drawing = null;
            }
        }

        internal static void Draw(string kind, string text, bool on = false)
        {
            if (drawing != null && !string.IsNullOrEmpty(text)) drawing.Add(new GUIControl { kind = kind, text = text, on = on, owner = owner });
        }

        /// <summary>A button (false unless pressed) or a toggle (its value, flipped when pressed); a press uses the event, as Unity's controls do.</summary>
        internal static bool Control(string kind, string text, bool value)
        {
            Draw(kind, text, value);
            if (Event.current.type != EventType.MouseUp || text == null || text != pressText || ++pressSeen != pressNth) return value;
            Event.current.Use();
            Pressed = true;
            GUI.changed = true;
            return !value;
        }
    }
}
