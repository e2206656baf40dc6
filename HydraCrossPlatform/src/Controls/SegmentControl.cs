/*
 * A layout of views that stores an integer SelectedItem, two-way bindable with a default of 0. Its
 * property-changed callback and LayoutChildren have empty bodies, so the value is only stored and
 * read back, and this class gives child views no position.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    public class SegmentControl : Layout<View>
    {


        public SegmentControl()
        {
        }

        /// <summary>
        /// Two-way with default 0, so a bound source receives changes made on the control.
        /// </summary>
        public static BindableProperty SelectedItemProperty =
        BindableProperty.Create(
                "SelectedItem",
                typeof(int),
                typeof(SegmentControl),
                0,
                BindingMode.TwoWay,
                propertyChanged: OnSelectedItemChanged);

        public int SelectedItem
        {
            set { SetValue(SelectedItemProperty, value); }
            get { return (int)(GetValue(SelectedItemProperty)); }
        }



        protected override void LayoutChildren(double x, double y, double width, double height)
        {

        }

        private static void OnSelectedItemChanged(BindableObject bindable,
                                      object oldValue,
                                      object newValue)
        {

        }


    }
}
