/*
 * A ListView that runs LoadMoreCommand whenever the last item of its ItemsSource comes into view.
 * The constructor subscribes to ItemAppearing, and the handler compares the appearing item by
 * reference with the final list element.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
namespace HydraCrossPlatform.Controls
{
    public class InfiniteListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(
         "LoadMoreCommandProperty",
         typeof(ICommand),
         typeof(InfiniteListView),
         default(ICommand));

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        public InfiniteListView() : base()
        {
            ItemAppearing += InfiniteListView_ItemAppearing;
        }

        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ItemsSource as IList;
            // Sources that are not an IList never trigger loading, and appearing items other than
            // the last are ignored.
            if (items != null && e.Item == items[items.Count - 1])
            {
                if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                    LoadMoreCommand.Execute(null);
            }
        }
    }
}
