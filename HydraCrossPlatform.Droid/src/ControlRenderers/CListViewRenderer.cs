/*
 * Android list renderer that turns on nested scrolling, draws the selector over the rows and sends
 * long-presses to the command set through ItemTappedCommandListView.ItemLongTappedCommandProperty.
 * The pressed row's adapter item is unwrapped by JavaObjectToObject.Cast into its managed object,
 * which becomes the command parameter. Any failure is logged instead of thrown.
 */
using System;
using HydraCrossPlatform.Behaviors;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace HydraCrossPlatform.Droid.ControlRenderers
{
    public class CListViewRenderer : ListViewRenderer
    {
        public CListViewRenderer(global::Android.Content.Context context)
            : base(context)
        {
            AutoPackage = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            // The long-press handler is attached only when a new element is attached.
            if (e.NewElement != null)
            {
                Control.NestedScrollingEnabled = true;
                Control.ItemLongClick += Control_ItemLongClick;
                Control.SetDrawSelectorOnTop(true);
            }

        }

        private void Control_ItemLongClick(object sender, global::Android.Widget.AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                var element = Element;
                // If no command is set, or the value is not an ICommand, the conditional call
                // below does nothing.
                var cmd = element.GetValue(ItemTappedCommandListView.ItemLongTappedCommandProperty);
                var item = Control.Adapter.GetItem(e.Position);
                var another = JavaObjectToObject.Cast<object>(item);
                (cmd as System.Windows.Input.ICommand)?.Execute(another);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("CListViewRenderer", "Exception Occured in ListView LongPress", ex);
            }
        }
    }

    public class JavaObjectToObject
    {
        public static T Cast<T>(global::Java.Lang.Object obj) where T : class
        {
            if (obj == null)
                return null;

            // Reads a public Instance property by reflection and returns null when obj is null,
            // the property is absent, or its value is not a T.
            var propInfo = obj.GetType().GetProperty("Instance");
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }
    }
}
