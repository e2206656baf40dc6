/*
 * Boots a Xamarin.Forms application inside an activity launched on AndroidHost and drives it only
 * through the host's main-thread queue. The test starts the host in a new temporary folder and
 * launches HostActivity, whose OnCreate initialises Forms and loads HostApp. Each UI step is then
 * posted with Device.BeginInvokeOnMainThread, and AndroidHost.RunUntil pumps the queue until the
 * expected state appears or Timeout passes. The test joins the "Android host" collection, which
 * has parallel runs turned off, so tests sharing the single host run one at a time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    /// <summary>
    /// Tests that share the Android stand-in (one phone per process) run in this collection.
    /// </summary>
    [CollectionDefinition("Android host", DisableParallelization = true)]
    public class AndroidHostCollection
    {
    }

    [Collection("Android host")]
    public class AndroidHostTests
    {
        /// <summary>
        /// Limit passed to every RunUntil wait in this test; each wait's result is asserted true.
        /// </summary>
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        class HostActivity : FormsAppCompatActivity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                // Forms.Init has to run after the base activity is created and before
                // LoadApplication, which needs Forms initialised to build the app's pages.
                Forms.Init(this, savedInstanceState);
                LoadApplication(new HostApp());
            }
        }

        class HostApp : Application
        {
            public HostApp()
            {
                // MainPage is set in the constructor, so the navigation root exists once
                // LoadApplication returns; the final assertion after Back compares against its
                // "Home" title.
                MainPage = new NavigationPage(new ContentPage { Title = "Home" });
            }

            public bool Started { get; private set; }

            /// <summary>
            /// Forms calls OnStart once the app is loaded; Started lets the test check that
            /// directly.
            /// </summary>
            protected override void OnStart()
            {
                Started = true;
            }
        }

        class PanelModel : INotifyPropertyChanged
        {
            string status;

            public event PropertyChangedEventHandler PropertyChanged;

            public string Status
            {
                get => status;
                set
                {
                    status = value;
                    // Every assignment raises PropertyChanged, even an unchanged value, and the
                    // Label binding listens for this event.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
                }
            }
        }

        /// <summary>
        /// An activity that loads a Xamarin.Forms app as MainActivity does: the app starts, a page
        /// is pushed, a binding follows a change made from a worker thread, an alert is answered
        /// through its dialog and Back pops the page, all on the stand-in's main thread.
        /// </summary>
        [Fact]
        public void FormsAppRunsOnTheMainThreadAfterFormsInit()
        {
            // The GUID gives each run its own root folder; the finally block deletes it.
            var root = Path.Combine(Path.GetTempPath(), "hydra-host-" + Guid.NewGuid().ToString("N"));
            AndroidHost.Start(root);
            try
            {
                Assert.IsType<HostActivity>(AndroidHost.Launch(typeof(HostActivity)));
                // Application.Current is already set when Launch returns, so OnCreate has run by
                // then.
                var app = Assert.IsType<HostApp>(Application.Current);
                Assert.True(app.Started);
                var navigation = Assert.IsType<NavigationPage>(app.MainPage);

                var model = new PanelModel();
                var status = new Label();
                // Only the path is given here; the source is the page's BindingContext, which the
                // label inherits as the page's content.
                status.SetBinding(Label.TextProperty, nameof(PanelModel.Status));
                var details = new ContentPage { Title = "Details", BindingContext = model, Content = status };
                // The test thread only queues the push; nothing runs until RunUntil pumps the main
                // thread.
                Device.BeginInvokeOnMainThread(async () => await navigation.PushAsync(details));
                Assert.True(AndroidHost.RunUntil(() => navigation.CurrentPage == details, Timeout));

                // The change is posted from a worker thread, so the label updates only after the
                // main thread runs the queued assignment.
                Task.Run(() => Device.BeginInvokeOnMainThread(() => model.Status = "Connected"));
                Assert.True(AndroidHost.RunUntil(() => status.Text == "Connected", Timeout));

                bool? answer = null;
                // answer is nullable, so the wait below can tell "not answered yet" apart from a
                // No.
                Device.BeginInvokeOnMainThread(async () => answer = await details.DisplayAlert("Panel", "Disconnect from the panel?", "Yes", "No"));
                Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Count == 1, Timeout));
                var dialog = AndroidHost.Dialogs[0];
                Assert.Equal("Disconnect from the panel?", dialog.Message);
                // Positive is the "Yes" button, so the awaited DisplayAlert yields true, and the
                // dialog leaves AndroidHost.Dialogs.
                dialog.PerformClick(DialogButtonType.Positive);
                Assert.True(AndroidHost.RunUntil(() => answer.HasValue, Timeout));
                Assert.True(answer);
                Assert.Empty(AndroidHost.Dialogs);

                // Back pops the pushed page; the title check confirms the root page is current
                // again.
                AndroidHost.PressBack();
                Assert.True(AndroidHost.RunUntil(() => navigation.CurrentPage != details, Timeout));
                Assert.Equal("Home", navigation.CurrentPage.Title);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
