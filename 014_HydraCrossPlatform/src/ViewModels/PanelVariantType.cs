using System;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.DataAccess.DAO;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Views.Models;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.ExceptionHandling.Exceptions;
using HydraCrossPlatform.MenuDashboardViewModels;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Callbacks;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Enum;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Newtonsoft.Json;
using TouchDisplayIO.Helpers;
using TouchDisplayIO.Pages.Common;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.DataAccess.Utils;
using Honeywell.EVVOTRO.Tools.Logger;
using HydraCrossPlatform.Setup;
using Honeywell.EVVOTRO.Tools.DataAccess.Enums;
using Honeywell.EVVOTRO.Tools.PlutoComlayer.Utility;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.CommandModels;
using MorleyClassLibrary;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using Acr.UserDialogs.Interfaces;
using Buffer = Honeywell.EVVOTRO.Tools.DataAccess.DataBuffer;
using HydraCrossPlatform.Controls;
using static TouchDisplayIO.Helpers.PopupExtension;
using Honeywell.EVVOTRO.Tools.PlutoComlayer.Model;
using HydraCrossPlatform.Views;
using HydraCrossPlatform.MenuDashboardViewModels.Helpers;
using Honeywell.EVVOTRO.Tools.BraneRen.Communicator.Commands;
using HydraCrossPlatform.Constant;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Buffer;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.ResponseModel;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.ResponceModel;
using Plugin.Settings.Abstractions;
using TouchDisplayIO.Pages;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Holds the selected panel variant and its display text for binding; each setter notifies the
    /// view.
    /// </summary>
    public class PanelVariantType : ViewModelBase
    {
        /// <summary>
        /// The variant and the description start with separate defaults; setting one never updates
        /// the other.
        /// </summary>
        private PanelVariant panelTypeName = PanelVariant.Pluto;

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public PanelVariant PanelTypeName { get => panelTypeName; set { panelTypeName = value; RaisePropertyChanged(() => PanelTypeName); } }

        #region Panel Type Desc
        private string panelTypeDesc = "Morley DXc";

        public string PanelTypeDesc { get => panelTypeDesc; set { panelTypeDesc = value; RaisePropertyChanged(() => PanelTypeDesc); } }
        #endregion
    }
}
