/*
 * Sizes the first child of the activity's content FrameLayout to the window's visible display
 * height on each global layout pass, so the content area follows changes such as a soft keyboard
 * opening. GetInstance returns one shared instance, and its constructor captures that child and
 * its layout params. WireEvents subscribes UpdateLayout to the child's global layout event.
 * UnWireEvents unsubscribes, puts back the first height measured and clears the shared instance.
 * The activity's content view must already be set before GetInstance is first called.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.OS;

namespace HydraCrossPlatform.Droid.Activities
{
    public class SoftKeyboardAssit
    {
        /// <summary>
        /// Shared instance; once it is set, GetInstance ignores the activity passed in until
        /// UnWireEvents clears it.
        /// </summary>
        private static SoftKeyboardAssit _me;

        /// <summary>
        /// -1 means nothing measured yet; the first usable height is stored here so UnWireEvents
        /// can restore it.
        /// </summary>
        private int fullViewHeight = -1;
        private View mChildOfContent;
        /// <summary>
        /// Starts at 0, so the first layout pass always applies a height.
        /// </summary>
        private int usableHeightPrevious;
        private FrameLayout.LayoutParams frameLayoutParams;

        public static SoftKeyboardAssit GetInstance(Activity activity)
        {
            if (_me == null)
            {
                _me = new SoftKeyboardAssit(activity);
            }
            return _me;
        }

        private SoftKeyboardAssit(Activity activity)
        {
            // Needs the content view to be a FrameLayout with at least one child; otherwise the
            // cast fails or the child is null.
            FrameLayout content = (FrameLayout)activity.FindViewById(Android.Resource.Id.Content);
            mChildOfContent = content.GetChildAt(0);
            frameLayoutParams = (FrameLayout.LayoutParams)mChildOfContent.LayoutParameters;
        }

        public void WireEvents()
        {
            mChildOfContent.ViewTreeObserver.GlobalLayout += possiblyResizeChildOfContent;
        }

        private void possiblyResizeChildOfContent(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        void UpdateLayout()
        {
            int usableHeightSansKeyboard = computeUsableHeight();
            if (fullViewHeight == -1)
            {
                fullViewHeight = usableHeightSansKeyboard;
            }
            // Acting only on a change keeps RequestLayout from setting off another global layout
            // pass on every pass.
            if (usableHeightSansKeyboard != usableHeightPrevious)
            {
                int heightAll = mChildOfContent.RootView.Height;
                int heightDifference = heightAll - usableHeightSansKeyboard;
                // This reduces to the usable height, e.g. root 1920 and usable 1200 give a
                // difference of 720, so the height is 1920 - 720 = 1200.
                frameLayoutParams.Height = heightAll - heightDifference;

                mChildOfContent.RequestLayout();
                usableHeightPrevious = usableHeightSansKeyboard;
            }
        }

        public void UnWireEvents()
        {
            // Unsubscribing first keeps the restoring layout below from running UpdateLayout
            // again.
            mChildOfContent.ViewTreeObserver.GlobalLayout -= possiblyResizeChildOfContent;

            if (mChildOfContent != null)
            {
                frameLayoutParams.Height = fullViewHeight;
                mChildOfContent.LayoutParameters = frameLayoutParams;
                mChildOfContent.RequestLayout();
            }

            _me = null;
        }

        private int computeUsableHeight()
        {
            Rect r = new Rect();
            mChildOfContent.GetWindowVisibleDisplayFrame(r);
            // Below API 21 this is the visible frame's height; from API 21 it is its bottom edge
            // measured from the screen top, e.g. Top 63 and Bottom 1200 give 1137 before 21 and
            // 1200 after.
            if ((int)Build.VERSION.SdkInt < 21) // API level 21
            {
                return (r.Bottom - r.Top);
            }
            else
            {
                return r.Bottom;
            }
        }
    }
}
