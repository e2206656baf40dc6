using LogHelper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DataAccess;
using TalsaVik;
using WelnoTec.Params;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using HydraCrossPlatform.Helpers;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelDetailsPage : CustomContentPage
    {
    }
}
