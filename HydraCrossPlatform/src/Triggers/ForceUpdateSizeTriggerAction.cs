/*
 * Trigger action that walks up from the element to its nearest ViewCell ancestor and asks that
 * cell to recompute its size on the main thread. Elements outside any ViewCell are left alone.
 */
using Xamarin.Forms;
namespace HydraCrossPlatform.Triggers
{
    public class ForceUpdateSizeTriggerAction : TriggerAction<VisualElement>
    {
        public ForceUpdateSizeTriggerAction()
        {
        }

        protected override void Invoke(VisualElement sender)
        {
            Element parent = sender.Parent;
            while (parent != null && !(parent is ViewCell))
            {
                parent = parent.Parent;
            }
            if (parent is ViewCell cell)
            {
                Device.BeginInvokeOnMainThread(() => cell.ForceUpdateSize());
            }
        }
    }
}
