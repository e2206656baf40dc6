/*
 * Routing effect that resolves the platform effect registered as "BlueEffect.BlueSliderEffect".
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Behaviors
{
    public class BlueSliderEffect : RoutingEffect
    {
        public BlueSliderEffect() : base("BlueEffect.BlueSliderEffect")
        {
        }
    }
}
