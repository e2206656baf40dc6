namespace HydraCrossPlatform.Droid
{
    /// <summary>
    /// The ids of the app's Android resources (Resources/ beside this file) that the code looks up,
    /// in the form the Android build generates; alertTitle is the AppCompat dialog's title view.
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            public static int message_warning_border = 2130837504;
        }

        public partial class Id
        {
            public static int alertTitle = 2131034112;

            public static int splash_layout = 2131034113;
        }

        public partial class Layout
        {
            public static int activity_splash = 2130903040;
        }

        public partial class Style
        {
            public static int AppTheme_Dialog = 2131361792;

            public static int MainTheme = 2131361793;

            public static int Theme_MyPopup = 2131361794;

            public static int Theme_Splash = 2131361795;
        }
    }
}
