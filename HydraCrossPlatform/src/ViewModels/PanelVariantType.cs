/*
 * Holds a bindable pair of panel variant and description text for the UI. Each setter stores its
 * value and raises change notification so bound views refresh. Until they are assigned, the
 * properties return a fixed default variant and a fixed default description string.
 */
using System;
using Xamarin.Forms;
using HydraCrossPlatform.Helpers;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Newtonsoft.Json;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Views;

namespace HydraCrossPlatform.ViewModels
{
    public class PanelVariantType : ViewModelBase
    {
        private PanelVariant panelTypeName = PanelVariant.SmartXEN;

        /// <summary>
        /// Notification is raised on every assignment, even when the new value equals the old one.
        /// </summary>
        public PanelVariant PanelTypeName { get => panelTypeName; set { panelTypeName = value; RaisePropertyChanged(() => PanelTypeName); } }

        #region Panel Type Desc
        private string panelTypeDesc = "Morley DXc";

        public string PanelTypeDesc { get => panelTypeDesc; set { panelTypeDesc = value; RaisePropertyChanged(() => PanelTypeDesc); } }
        #endregion
    }
}
