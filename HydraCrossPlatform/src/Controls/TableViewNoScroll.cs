using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// A list laid out in full inside a scrolling page, so it does not scroll by itself.
    /// </summary>
    public class TableViewNoScroll : ListView
    {
    }
}
