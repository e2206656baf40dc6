using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// The app's text entry.
    /// </summary>
    public class MyEntry : Entry
    {
    }
}
