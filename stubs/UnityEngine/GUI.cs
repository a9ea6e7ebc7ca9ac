// Stand-in for Unity's immediate-mode GUI (GUI, GUIContent, GUIStyle, GUISkin); no part of the game.
// Nothing is drawn: every control of a frame is recorded for the host in screen pixels (through
// GUI.matrix), the host's click lands on the first enabled control drawn under it, and typed text goes
// to the text field clicked last.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One control drawn in a frame, in screen pixels from the top left.</summary>
    public sealed class DrawnControl
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Image;
        public string Tooltip;
        public string Style;
        public string Value;
        public bool Enabled;
        public float Alpha;
        public Color Tint;
    }

    public static class GUI
    {
        private const float ScrollbarWidth = 16f;

        public static Color color = Color.white;
        public static bool enabled = true;
        public static string tooltip = string.Empty;
        /// <summary>Maps the rects the controls are given onto the screen; Unity sets it back to
        /// identity for each OnGUI call.</summary>
        public static Matrix4x4 matrix = Matrix4x4.identity;
        private static GUISkin defaultSkin;

        private static List<DrawnControl> drawn = new List<DrawnControl>();
        private static readonly Stack<KeyValuePair<Vector2, Rect>> groups = new Stack<KeyValuePair<Vector2, Rect>>();
        private static Vector2 offset;  // the groups' origin, before the matrix
        private static Rect clip;       // on the screen
        internal static Rect? focus;

        public static GUISkin skin
        {
            get { return defaultSkin ?? (defaultSkin = ScriptableObject.CreateInstance<GUISkin>()); }
            set { defaultSkin = value; }
        }

        internal static void BeginFrame()
        {
            drawn = new List<DrawnControl>();
            groups.Clear();
            offset = Vector2.zero;
            clip = new Rect(0, 0, Screen.width, Screen.height);
            tooltip = string.Empty;
        }

        internal static List<DrawnControl> EndFrame()
        {
            if (EngineHost.mouseDown && !EngineHost.clickTaken) focus = null;
            return drawn;
        }

        #region Recording and input

        /// <summary>Where the rect lies on the screen.</summary>
        private static Rect Absolute(Rect position)
        {
            Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.x + offset.x, position.y + offset.y, 0f));
            Vector3 max = matrix.MultiplyPoint3x4(new Vector3(position.xMax + offset.x, position.yMax + offset.y, 0f));
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }

        private static bool Visible(Rect absolute) { return absolute.Overlaps(clip); }

        private static DrawnControl Record(string kind, Rect position, GUIContent content, GUIStyle style, string value)
        {
            Rect absolute = Absolute(position);
            content = content ?? GUIContent.none;
            if (!string.IsNullOrEmpty(content.tooltip) && absolute.Contains(EngineHost.mouse) && clip.Contains(EngineHost.mouse))
            {
                tooltip = content.tooltip;
            }
            if (!Visible(absolute)) return null;
            DrawnControl control = new DrawnControl
            {
                Kind = kind,
                Rect = absolute,
                Text = content.text,
                Image = ImageName(content.image),
                Tooltip = content.tooltip,
                Style = style != null ? style.name : null,
                Value = value,
                Enabled = enabled,
                Alpha = style != null ? color.a * style.normal.textColor.a : color.a,
                Tint = color
            };
            drawn.Add(control);
            return control;
        }

        /// <summary>A texture's name; a render texture without one shows what was rendered into it.</summary>
        private static string ImageName(Texture image)
        {
            RenderTexture rendered = image as RenderTexture;
            if (image == null) return null;
            return rendered != null && rendered.name == null ? "[" + string.Join(",", rendered.Rendered) + "]" : image.name;
        }

        /// <summary>True when this frame's click falls on the control and no control drawn before took it.</summary>
        private static bool TakeClick(Rect position)
        {
            Rect absolute = Absolute(position);
            if (!enabled || !EngineHost.mouseDown || EngineHost.clickTaken) return false;
            if (!absolute.Contains(EngineHost.mouse) || !clip.Contains(EngineHost.mouse)) return false;
            EngineHost.clickTaken = true;
            focus = null;
            return true;
        }

        /// <summary>Where the click fell along the control, from 0 to 1.</summary>
        private static float ClickFraction(Rect position, bool horizontal)
        {
            Rect absolute = Absolute(position);
            return horizontal
                ? Mathf.Clamp01((EngineHost.mouse.x - absolute.x) / absolute.width)
                : Mathf.Clamp01((EngineHost.mouse.y - absolute.y) / absolute.height);
        }

        #endregion

        #region Controls

        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content, style, null); }

        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, new GUIContent(image), style); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("Box", position, content, style, null); }

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, new GUIContent(image), null, null); }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            // The button returns true in the frame the host's click lands on it. In Unity a button
            // fires when the mouse is released over it after being pressed on it.
            Record("Button", position, content, style, null);
            return TakeClick(position);
        }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            Record("Toggle", position, content, style, value ? "on" : "off");
            return TakeClick(position) ? !value : value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            // The thumb style is ignored here and only the slider style is recorded, while Unity
            // draws the thumb with it.
            return Slider("Slider", position, value, 0f, leftValue, rightValue, slider, true);
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            return Slider("Slider", position, value, 0f, topValue, bottomValue, slider, false);
        }

        /// <summary>The value runs from leftValue to rightValue less the thumb's size.</summary>
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style)
        {
            return Slider("Scrollbar", position, value, size, leftValue, rightValue, style, true);
        }

        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style)
        {
            return Slider("Scrollbar", position, value, size, topValue, bottomValue, style, false);
        }

        private static float Slider(string kind, Rect position, float value, float size, float start, float end, GUIStyle style, bool horizontal)
        {
            Record(kind, position, GUIContent.none, style, value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
            if (!TakeClick(position)) return value;
            return start + ClickFraction(position, horizontal) * (end - size - start);
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            Rect absolute = Absolute(position);
            if (TakeClick(position)) focus = absolute;
            // Focus is tracked by the field's screen rect, so fields drawn at the same rect share
            // it. Unity tracks keyboard focus by control ID instead.
            bool focused = focus.HasValue && focus.Value == absolute && enabled;
            if (focused && EngineHost.typed.Length > 0)
            {
                // Only typed characters are appended. Backspace, Delete and the arrow keys do not
                // edit the text, as they would in Unity's field.
                foreach (char c in EngineHost.typed)
                {
                    if (maxLength < 0 || text.Length < maxLength) text += c;
                }
                EngineHost.typed = string.Empty;
            }
            Record("TextField", position, new GUIContent(text), style, focused ? "focused" : null);
            return text;
        }

        #endregion

        #region Groups

        public static void BeginGroup(Rect position)
        {
            groups.Push(new KeyValuePair<Vector2, Rect>(offset, clip));
            clip = Intersect(clip, Absolute(position));
            offset = new Vector2(offset.x + position.x, offset.y + position.y);
        }

        public static void EndGroup()
        {
            KeyValuePair<Vector2, Rect> outer = groups.Pop();
            offset = outer.Key;
            clip = outer.Value;
        }

        /// <summary>Scrollbars show when the view rect does not fit or when asked; the content is
        /// clipped to the area left for it.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            bool vertical = alwaysShowVertical || viewRect.height > position.height;
            bool horizontal = alwaysShowHorizontal || viewRect.width > position.width - (vertical ? ScrollbarWidth : 0f);
            float innerWidth = position.width - (vertical ? ScrollbarWidth : 0f);
            float innerHeight = position.height - (horizontal ? ScrollbarWidth : 0f);
            if (vertical)
            {
                scrollPosition.y = VerticalScrollbar(new Rect(position.x + innerWidth, position.y, ScrollbarWidth, innerHeight),
                    scrollPosition.y, innerHeight, 0f, Mathf.Max(viewRect.height, innerHeight), verticalScrollbar);
            }
            if (horizontal)
            {
                scrollPosition.x = HorizontalScrollbar(new Rect(position.x, position.y + innerHeight, innerWidth, ScrollbarWidth),
                    scrollPosition.x, innerWidth, 0f, Mathf.Max(viewRect.width, innerWidth), horizontalScrollbar);
            }
            groups.Push(new KeyValuePair<Vector2, Rect>(offset, clip));
            clip = Intersect(clip, Absolute(new Rect(position.x, position.y, innerWidth, innerHeight)));
            offset = new Vector2(offset.x + position.x, offset.y + position.y) - scrollPosition - viewRect.position;
            return scrollPosition;
        }

        public static void EndScrollView() { EndGroup(); }

        private static Rect Intersect(Rect a, Rect b)
        {
            float x = Mathf.Max(a.x, b.x), y = Mathf.Max(a.y, b.y);
            return new Rect(x, y, Mathf.Max(0f, Mathf.Min(a.xMax, b.xMax) - x), Mathf.Max(0f, Mathf.Min(a.yMax, b.yMax) - y));
        }

        #endregion
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;

        /// <summary>
        /// Each call returns a new empty content here, so changing one has no effect elsewhere. In
        /// Unity, none is a single shared instance.
        /// </summary>
        public static GUIContent none { get { return new GUIContent(); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    /// <summary>Measures text with fixed metrics: each character is half the font size wide, each
    /// line the font size plus 4 high.</summary>
    public class GUIStyle
    {
        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset padding = new RectOffset();
        public TextAnchor alignment;
        public bool wordWrap;
        /// <summary>
        /// fontSize starts at 14 here, while in Unity it starts at 0, which means the font's own
        /// size.
        /// </summary>
        public int fontSize = 14;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { textColor = other.normal.textColor };
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            fontSize = other.fontSize;
        }

        private float CharWidth { get { return fontSize / 2f; } }
        private float LineHeight { get { return fontSize + 4f; } }

        private List<string> Lines(string text, float width)
        {
            List<string> lines = new List<string>();
            int perLine = Math.Max(1, (int)((width - padding.horizontal) / CharWidth));
            foreach (string line in (text ?? string.Empty).Split('\n'))
            {
                string rest = line;
                while (wordWrap && rest.Length > perLine)
                {
                    int cut = rest.LastIndexOf(' ', perLine);
                    if (cut <= 0) cut = perLine;
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart(' ');
                }
                lines.Add(rest);
            }
            return lines;
        }

        public float CalcHeight(GUIContent content, float width)
        {
            float textHeight = Lines(content.text, width).Count * LineHeight;
            float imageHeight = content.image != null ? content.image.height : 0f;
            return Mathf.Max(textHeight, imageHeight) + padding.vertical;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            float longest = 0f;
            List<string> lines = Lines(content.text, float.MaxValue);
            foreach (string line in lines) longest = Mathf.Max(longest, line.Length * CharWidth);
            if (content.image != null) longest = Mathf.Max(longest, content.image.width);
            return new Vector2(longest + padding.horizontal, CalcHeight(content, float.MaxValue));
        }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle window = new GUIStyle { name = "window" };
        public GUIStyle horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" };
        public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        /// <summary>A built-in style or a custom style by name, in any letter case; null when none has it.</summary>
        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle style in new[] { box, button, toggle, label, textField, window, horizontalScrollbar, verticalScrollbar })
            {
                if (string.Equals(style.name, styleName, StringComparison.OrdinalIgnoreCase)) return style;
            }
            foreach (GUIStyle style in customStyles)
            {
                if (string.Equals(style.name, styleName, StringComparison.OrdinalIgnoreCase)) return style;
            }
            return null;
        }
    }
}
