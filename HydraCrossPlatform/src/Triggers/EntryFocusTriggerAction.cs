/*
 * Trigger action that gives an Entry keyboard focus when Focused is true and removes its focus
 * otherwise.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Triggers
{
    public class EntryFocusTriggerAction : TriggerAction<Entry>
    {
        public bool Focused { set; get; }

        protected override void Invoke(Entry sender)
        {
            if (Focused)
                sender.Focus();
            else
                sender.Unfocus();
        }
    }
}
