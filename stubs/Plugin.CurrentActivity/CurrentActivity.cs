// Stand-in for Plugin.CurrentActivity: after Init it follows the resumed activity of the Android
// stand-in; before that it holds what was set.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Application application);

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;
        bool tracking;

        public Activity Activity
        {
            get => (tracking ? AndroidHost.CurrentActivity : null) ?? activity;
            set => activity = value;
        }

        public void Init(Application application)
        {
            tracking = true;
        }

        public void Init(Activity activity, Bundle bundle)
        {
            this.activity = activity;
            tracking = true;
        }
    }
}
