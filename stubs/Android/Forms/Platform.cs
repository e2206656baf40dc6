// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs Xamarin.Forms' platform services
// on the stand-in (main-thread queue, timers, ticker, device facts, system resources, application
// properties) and shows Xamarin.Forms alerts and action sheets as AlertDialogs; the activity base
// loads and runs the Application and, as renderers would, enables its pages on screen and sends
// them Appearing/Disappearing; renderer bases keep their element and native control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    public static class Forms
    {
        static readonly object alerts = new object();

        /// <summary>
        /// The activity Init was last called with.
        /// </summary>
        public static AContext Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            if (!IsInitialized)
            {
                Device.PlatformServices = new AndroidPlatformServices();
                Device.Info = new AndroidDeviceInfo();
                // The idiom is always Phone in this stub, unlike Xamarin.Forms on Android, which
                // chooses Tablet when the screen's smallest width is large enough.
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IDeserializer, Deserializer>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
                IsInitialized = true;
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(alerts, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, args) => OnMainThread(() => ShowAlert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(alerts, Page.ActionSheetSignalName, (page, args) => OnMainThread(() => ShowActionSheet(args)));
        }

        static void OnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(action);
            else
                action();
        }

        /// <summary>
        /// DisplayAlert: Accept (if any) answers true, Cancel or Back false.
        /// </summary>
        static void ShowAlert(AlertArguments args)
        {
            var builder = new AlertDialog.Builder(Context).SetTitle(args.Title).SetMessage(args.Message);
            if (args.Accept != null)
                builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false));
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(false);
            dialog.Show();
        }

        /// <summary>
        /// DisplayActionSheet: an item answers its text, the buttons theirs, Back the cancel text.
        /// </summary>
        static void ShowActionSheet(ActionSheetArguments args)
        {
            var items = args.Buttons.ToArray();
            var builder = new AlertDialog.Builder(Context).SetTitle(args.Title)
                .SetItems(items, (s, e) => args.SetResult(items[e.Which]));
            if (args.Cancel != null)
                builder.SetPositiveButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            if (args.Destruction != null)
                builder.SetNegativeButton(args.Destruction, (s, e) => args.SetResult(args.Destruction));
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(args.Cancel);
            dialog.Show();
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.Main.IsCurrentThread;

            /// <summary>
            /// Always Light in this stub, whatever the device's night mode, unlike Xamarin.Forms on
            /// Android, which reads the current UI mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Looper.Main.Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return new HttpClient().GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new IsolatedStorageFile(Path.Combine(AndroidHost.FilesPath, ".isolated"));
            }

            public void OpenUriAction(Uri uri)
            {
                Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
            }

            /// <summary>
            /// The callback runs on the main thread every interval while it returns true.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var ms = (long)interval.TotalMilliseconds;
                void Tick()
                {
                    if (callback())
                        Looper.Main.Post(Tick, ms);
                }
                Looper.Main.Post(Tick, ms);
            }

            public void QuitApplication()
            {
                AndroidHost.CurrentActivity?.Finish();
            }

            /// <summary>
            /// Nothing is laid out natively headless: text takes about half its font size per
            /// character, one line high.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
                var fontSize = view is Label l ? l.FontSize : view is Button b ? b.FontSize : 14;
                return new SizeRequest(new Size(Math.Min(widthConstraint, text.Length * fontSize * 0.55), Math.Min(heightConstraint, fontSize * 1.4)));
            }
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// These are fixed sizes of a 1080 by 1920 screen at scale 3, so 1080 / 3 = 360 wide.
            /// Xamarin.Forms on Android reads them from the display metrics and updates them on
            /// rotation.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        /// <summary>
        /// Animation ticks, 60 a second, on the main thread while animations run.
        /// </summary>
        sealed class AndroidTicker : Ticker
        {
            Timer timer;
            int pending;

            protected override void EnableTimer()
            {
                timer = new Timer(_ =>
                {
                    if (Interlocked.Exchange(ref pending, 1) == 0)
                        Looper.Main.Post(() =>
                        {
                            pending = 0;
                            SendSignals();
                        });
                }, null, 0, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// The dictionary is empty, so the Device.Styles keys such as BodyStyle or TitleStyle
            /// resolve to nothing in this stub, unlike Xamarin.Forms on Android, which fills them
            /// with styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Application.Properties, kept in the app's files folder.
        /// </summary>
        sealed class Deserializer : IDeserializer
        {
            static string FilePath => Path.Combine(AndroidHost.FilesPath, "PropertyStore.forms");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    using (var stream = File.OpenRead(FilePath))
                        properties = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream);
                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using (var stream = File.Create(FilePath))
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }

        sealed class IsolatedStorageFile : IIsolatedStorageFile
        {
            readonly string root;

            public IsolatedStorageFile(string root)
            {
                this.root = root;
                Directory.CreateDirectory(root);
            }

            string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using global::Android.Content;
    using AView = global::Android.Views.View;
    using AViewGroup = global::Android.Views.ViewGroup;

    /// <summary>
    /// The activity that hosts a Xamarin.Forms Application: LoadApplication makes it current, it
    /// is started with the activity and put to sleep and resumed with it, and Back goes to its
    /// main page first.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        Xamarin.Forms.Application application;
        bool started;
        bool sleeping;

        public void LoadApplication(Xamarin.Forms.Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.Current = application;
            new PageTracker(application);
            if (Resumed)
            {
                started = true;
                application.SendStart();
            }
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            if (application != null && sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }

    /// <summary>
    /// What the page renderers do on a phone: the page on screen (the top modal page, or the main
    /// page and the current page of each container inside it) is platform-enabled, appears when it
    /// comes on screen and disappears when it leaves.
    /// </summary>
    sealed class PageTracker
    {
        readonly Xamarin.Forms.Application application;
        readonly HashSet<Page> containers = new HashSet<Page>();
        List<Page> shown = new List<Page>();

        public PageTracker(Xamarin.Forms.Application application)
        {
            this.application = application;
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                    Update();
            };
            application.ModalPushed += (s, e) => Update();
            application.ModalPopped += (s, e) => Update();
            global::Android.OS.Looper.Main.Post(Update);
        }

        void Update()
        {
            var screen = new List<Page>();
            var page = application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application.MainPage;
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                screen.Add(page);
                ((IVisualElementController)page).IsPlatformEnabled = true;
                // Only NavigationPage pushes and pops are watched, so a TabbedPage or CarouselPage
                // changing its CurrentPage sends no Appearing or Disappearing until some other
                // change calls Update. Xamarin.Forms' renderers send them on a tab switch.
                if (page is NavigationPage navigation && containers.Add(page))
                {
                    navigation.Pushed += (s, e) => Update();
                    navigation.Popped += (s, e) => Update();
                    navigation.PoppedToRoot += (s, e) => Update();
                }
            }
            foreach (var gone in shown.Except(screen).Reverse())
                ((IPageController)gone).SendDisappearing();
            foreach (var come in screen.Except(shown))
                ((IPageController)come).SendAppearing();
            shown = screen;
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        AViewGroup ViewGroup { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>
        /// The native view of an element; headless it is a plain view group made on first use.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            // A renderer is made on the first request for any element in this stub, unlike
            // Xamarin.Forms, where GetRenderer gives null for an element that has no renderer
            // attached.
            return renderers.GetValue(element, e =>
            {
                var renderer = new DefaultRenderer(Forms.Context);
                renderer.SetElement(e);
                return renderer;
            });
        }

        sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
        {
            public DefaultRenderer(Context context) : base(context)
            {
            }
        }
    }

    public class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        [Obsolete("Use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        /// <summary>
        /// Nothing reads this flag in this stub, so children are never packaged into the renderer,
        /// unlike Xamarin.Forms, where a true value makes the renderer host the element's child
        /// renderers.
        /// </summary>
        protected bool AutoPackage { get; set; } = true;

        VisualElement IVisualElementRenderer.Element => Element;

        public AViewGroup ViewGroup => this;

        public AView View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        [Obsolete("Use ViewRenderer(Context) instead.")]
        protected ViewRenderer()
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl()
        {
            return default;
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            RemoveAllViews();
            AddView(control);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
            {
                var control = CreateNativeControl();
                if (control != null)
                    SetNativeControl(control);
            }
            base.OnElementChanged(e);
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Support.V7.Widget.AppCompatButton>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        [Obsolete("Use ButtonRenderer(Context) instead.")]
        public ButtonRenderer()
        {
        }

        protected override global::Android.Support.V7.Widget.AppCompatButton CreateNativeControl() => new global::Android.Support.V7.Widget.AppCompatButton(Context);
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        [Obsolete("Use PickerRenderer(Context) instead.")]
        public PickerRenderer()
        {
        }

        protected override global::Android.Widget.EditText CreateNativeControl() => new global::Android.Widget.EditText(Context);
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override global::Android.Widget.ListView CreateNativeControl() => new global::Android.Widget.ListView(Context);
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
    }

    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            byte Part(double v) => (byte)Math.Round(255 * Math.Clamp(v, 0, 1));
            return new global::Android.Graphics.Color(Part(self.R), Part(self.G), Part(self.B), Part(self.A));
        }
    }

    public static class FontExtensions
    {
        public static global::Android.Graphics.Typeface ToTypeface(this Font self)
        {
            var style = global::Android.Graphics.TypefaceStyle.Normal;
            if (self.FontAttributes.HasFlag(FontAttributes.Bold))
                style |= global::Android.Graphics.TypefaceStyle.Bold;
            if (self.FontAttributes.HasFlag(FontAttributes.Italic))
                style |= global::Android.Graphics.TypefaceStyle.Italic;
            return global::Android.Graphics.Typeface.Create(self.FontFamily, style);
        }

        public static float ToScaledPixel(this Font self)
        {
            return self.UseNamedSize ? (float)Device.GetNamedSize(self.NamedSize, typeof(Label), false) : (float)self.FontSize;
        }
    }
}
