/*
 * Trigger action that, when fired, awaits the configured animation's Begin and does nothing if no
 * animation is set.
 */
using System;
using Xamarin.Forms;
using HydraCrossPlatform.Animations.Base;

namespace HydraCrossPlatform.Triggers
{
    public class BeginAnimation : TriggerAction<VisualElement>
    {
        public AnimationBase Animation { get; set; }

        protected override async void Invoke(VisualElement sender)
        {
            if (Animation != null)
                await Animation.Begin();
        }
    }
}
