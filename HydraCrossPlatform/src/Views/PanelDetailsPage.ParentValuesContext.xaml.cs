/*
 * Declares a private nested holder inside PanelDetailsPage that pairs an untyped object array with
 * a page reference and carries no logic of its own.
 */
using Acr.UserDialogs;
using DataAccess;
using ExceptionHandling;
using HydraCrossPlatform.Commands;
using HydraCrossPlatform.Commands.HubCommands;
using HydraCrossPlatform.Commands.ControllerCommands;
using HydraCrossPlatform.Controllers;
using ZenrerioTool.Services;
using ZenrerioTool.Services.HubServices.Transfers;
using ZenrerioTool.Services.HubServices.Response;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZenrerioTool.Services.HubServices.Requests;
using HydraCrossPlatform.Enums;
using HydraCrossPlatform.Localization;
using ZenrerioTool.Services.HubServices.Settings;
using HydraCrossPlatform.GaugingForms;
using HydraCrossPlatform.Dialogs;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Hub;
using WelnoTec.Hub;
using WelnoTec.ControllerSettings;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// PanelDetailsPage class
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelDetailsPage : CustomContentPage
    {
        /// <summary>
        /// Holds the values passed from a parent view together with the owning page.
        /// </summary>
        private sealed class ParentValuesContext
        {
            /// <summary>
            /// Untyped array whose elements must be cast by readers; it stays null until a caller
            /// assigns it.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Page reference; being nested, code using this holder can reach that page's private
            /// members through it.
            /// </summary>
            internal PanelDetailsPage root;

            /// <summary>
            /// Empty, so both fields start null and the creator must set them after construction.
            /// </summary>
            public ParentValuesContext()
            {
            }
        }
    }
}
