using System.Threading.Tasks;
using Xamarin.Forms;

namespace HydraCrossPlatform.Animations.Base
{
    /// <summary>
    /// Base of the animations a BeginAnimation trigger starts.
    /// </summary>
    public abstract class AnimationBase : BindableObject
    {
        public abstract Task Begin();
    }
}
