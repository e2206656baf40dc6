// Stand-in for android.view, android.widget, android.webkit, android.text and android.util: views
// keep the properties set on them (nothing is drawn), toasts go on AndroidHost's screen, and Log
// writes to the host's logcat file.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int Message = 16908299;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
        }

        public static class Attribute
        {
            public const int SelectableItemBackground = 16843534;
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17,
        Right = 5,
        End = 8388613,
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Center = 4,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    public sealed class Window : Java.Lang.Object
    {
        /// <summary>
        /// Always true and never throws in this stub; Android returns whether the feature is
        /// supported and throws once the window's content is set.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            return true;
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context @base, int themeResId)
        {
            BaseContext = @base;
        }

        public Context BaseContext { get; }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        /// <summary>
        /// Nothing in this stub raises GlobalLayout, while Android raises it after layout passes.
        /// </summary>
        public event EventHandler GlobalLayout;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context.Resources;

        /// <summary>
        /// The id starts at 0 here; Android starts it at NO_ID, which is -1.
        /// </summary>
        public int Id { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public Drawable Background { get; set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public bool VerticalScrollBarEnabled { get; set; }

        public bool HorizontalScrollBarEnabled { get; set; }

        public bool NestedScrollingEnabled { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public ViewGroup Parent { get; internal set; }

        public View RootView => Parent == null ? this : Parent.RootView;

        internal IOnClickListener ClickListener { get; private set; }

        public void SetBackground(Drawable background) => Background = background;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        /// <summary>
        /// The resource is never loaded: the background becomes null, where Android sets the
        /// drawable the id names.
        /// </summary>
        public void SetBackgroundResource(int resid) => Background = null;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetOnClickListener(IOnClickListener l) => ClickListener = l;

        /// <summary>
        /// A tap: the click listener hears of it.
        /// </summary>
        public bool PerformClick()
        {
            ClickListener?.OnClick(this);
            return ClickListener != null;
        }

        public void SetWillNotDraw(bool willNotDraw)
        {
        }

        public void Invalidate()
        {
        }

        public void RequestLayout()
        {
        }

        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            // Gives the root view's Width and Height from 0,0, both 0 unless set; Android reports
            // the window's visible area in screen coordinates, less the system bars and keyboard.
            outRect.Set(0, 0, RootView.Width, RootView.Height);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public void AddView(View child)
        {
            // A view that already has a parent is taken without complaint; Android throws
            // IllegalStateException for it.
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveAllViews()
        {
            children.ForEach(c => c.Parent = null);
            children.Clear();
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime)
        {
            return false;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        IMenuItem SetTitle(Java.Lang.ICharSequence title);
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(string title);

        IMenuItem GetItem(int index);

        int Size();
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>
    /// A short message; Show puts its text on AndroidHost.Toasts.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        Toast(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            // The duration is dropped; Android hides the toast when its short or long time ends.
            return new Toast(text);
        }

        public void Show()
        {
            AndroidHost.ShowToast(Text);
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public Typeface Typeface { get; set; }

        public float TextSize { get; set; } = 14;

        public GravityFlags Gravity { get; set; }

        public Color CurrentTextColor { get; private set; }

        public Color CurrentHintTextColor { get; private set; }

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public void SetHintTextColor(Color color) => CurrentHintTextColor = color;

        /// <summary>
        /// The style is dropped; Android applies it, faking bold or italic where the typeface lacks
        /// them.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        /// <summary>
        /// The unit is ignored, so TextSize keeps the number as given; Android converts it to
        /// pixels, and TextSize then reads in pixels.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public Drawable ProgressDrawable { get; set; } = new ColorDrawable(Color.Transparent);

        public Drawable Thumb { get; set; } = new ColorDrawable(Color.Transparent);
    }

    public interface IListAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Position = position;
            }

            public bool Handled { get; set; }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public bool DrawSelectorOnTop { get; private set; }

        public void SetDrawSelectorOnTop(bool onTop) => DrawSelectorOnTop = onTop;
    }
}

namespace Android.Webkit
{
    public sealed class WebSettings : Java.Lang.Object
    {
        public bool AllowFileAccess { get; set; } = true;
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool SupportMultipleWindows { get; private set; }
        public bool SupportZoom { get; private set; } = true;

        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;

        public void SetSupportZoom(bool support) => SupportZoom = support;
    }

    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public int InitialScale { get; private set; }

        public void SetInitialScale(int scaleInPercent) => InitialScale = scaleInPercent;
    }
}

namespace Android.Text
{
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
    }

    public class TextPaint : Paint
    {
    }

    /// <summary>
    /// Text with styling spans; only the text matters here.
    /// </summary>
    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        readonly List<(Java.Lang.Object what, int start, int end)> spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source)
        {
            text = source;
        }

        public int Length() => text.Length;

        /// <summary>
        /// Spans are stored without checks and nothing reads them; Android throws
        /// IndexOutOfBoundsException for a start or end outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add((what, start, end));

        public override string ToString() => text;
    }
}

namespace Android.Text.Style
{
    public class TypefaceSpan : Java.Lang.Object
    {
        public TypefaceSpan(string family)
        {
            Family = family;
        }

        public string Family { get; }

        public virtual void UpdateDrawState(TextPaint ds)
        {
        }

        public virtual void UpdateMeasureState(TextPaint paint)
        {
        }
    }

    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Color color)
        {
            ForegroundColor = color;
        }

        public Color ForegroundColor { get; }
    }

    public class UnderlineSpan : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    /// <summary>
    /// Logcat: lines go to logcat.txt under the host's storage root.
    /// </summary>
    public static class Log
    {
        public static int Verbose(string tag, string msg) => WriteLine(LogPriority.Verbose, tag, msg);

        public static int Debug(string tag, string msg) => WriteLine(LogPriority.Debug, tag, msg);

        public static int Info(string tag, string msg) => WriteLine(LogPriority.Info, tag, msg);

        public static int Warn(string tag, string msg) => WriteLine(LogPriority.Warn, tag, msg);

        public static int Error(string tag, string msg) => WriteLine(LogPriority.Error, tag, msg);

        public static int Error(string tag, string format, params object[] args) => WriteLine(LogPriority.Error, tag, string.Format(format, args));

        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            AndroidHost.Logcat(priority.ToString()[0] + "/" + tag + ": " + msg);
            // Returns the message's character count, or 0 for null; Android's Log returns the
            // number of bytes written.
            return msg?.Length ?? 0;
        }
    }
}
