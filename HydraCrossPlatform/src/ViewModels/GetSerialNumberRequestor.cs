/*
 * Receives the result of a serial-number request for one of three view models and passes it to
 * that view model's connection callbacks. The constructor picks the target once. onFailure adds a
 * default message to any error that has none. onSuccess forwards a reply only when its request id
 * matches the view model's pending serial-number request and its type suits that view model. Other
 * replies are dropped silently, and progress reports are ignored.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using HydraCrossPlatform.Views;
using BraneRen;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using Xamarin.Forms;
using static Honeywell.EVVOTRO.Tools.ExceptionHandling.Error;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Routes the serial-number reply to exactly one of three screens, fixed at construction; the
    /// other fields stay null.
    /// </summary>
    class GetSerialNumberRequestor<T> : IRequestor<T>, IProgress<object>
    {

        /// <summary>
        /// onFailure and onSuccess test this field first, then HomeProjectviewmodel, and fall
        /// through to ListofPanleviewmodel without checking it for null.
        /// </summary>
        private HomeViewModel Homeviewmodel;
        private ListOfPanelsPageViewModel ListofPanleviewmodel;
        private HomeProjectPanelViewModel HomeProjectviewmodel;

        /// <summary>
        /// Anything that is not a HomeViewModel or HomeProjectPanelViewModel is cast to
        /// ListOfPanelsPageViewModel, so passing any other type throws InvalidCastException here.
        /// </summary>
        public GetSerialNumberRequestor(Object viewmodel)
        {
            if (viewmodel is HomeViewModel)
            {
                Homeviewmodel = (HomeViewModel)viewmodel;
            }
            else if (viewmodel is HomeProjectPanelViewModel)
            {
                HomeProjectviewmodel = (HomeProjectPanelViewModel)viewmodel;
            }
            else
            {
                ListofPanleviewmodel = (ListOfPanelsPageViewModel)viewmodel;
            }
        }


        /// <summary>
        /// Each branch sets error.Data only when it is null, so an exception the caller already
        /// attached is kept and shown instead of the generic message.
        /// </summary>
        public void onFailure(int requestId, Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
        {
            if (Homeviewmodel != null)
            {
                if (error.Data == null)
                    error.Data = new Exception("Failed to retrieve Panel Serial number. Please try again.");
                Homeviewmodel.onDeviceConnectionFailed(error);
            }
            else if (HomeProjectviewmodel != null)
            {
                if (error.Data == null)
                    error.Data = new Exception("Failed to retrieve Panel Serial number. Please try again.");
                HomeProjectviewmodel.onDeviceConnectionFailed(error);
            }
            else
            {
                if(error.Data == null)
                    error.Data = new Exception("Failed to retrieve Panel Serial number. Please try again.");
                ListofPanleviewmodel.onDeviceConnectionFailed(error);
            }
        }

        /// <summary>
        /// A reply whose request id differs from the view model's mGetSerialNoProfileRequest, such
        /// as the answer to an older request, is ignored, as is a reply of an unexpected type.
        /// </summary>
        public void onSuccess(int requestId, T response)
        {
            if (Homeviewmodel != null)
            {
                if (requestId == Homeviewmodel.mGetSerialNoProfileRequest && response is LicenseSetting)
                {
                    LicenseSetting fsetting = (response as LicenseSetting);
                    Homeviewmodel.onDeviceConnected(fsetting);
                    
                }
            }
            else if (HomeProjectviewmodel != null)
            {
                // The Pluto reply is kept for the end of the secure session chain, which an
                // encryption-capable panel starts before the connection is reported.
                if (requestId == HomeProjectviewmodel.mGetSerialNoProfileRequest && response is PlutoLicenseSetting)
                {
                    HomeProjectviewmodel.PlutoPanelCapabilty = response;
                    // The encryption check reads a static member of PlutoLicenseSetting, so the
                    // path taken depends on the value that type currently holds rather than on
                    // this particular response.
                    if (PlutoLicenseSetting.IsEncryptionSupported)
                        HomeProjectviewmodel.OnEcryptSupportSuccess(response);
                    else
                        HomeProjectviewmodel.onDeviceConnected(response);
                }
                else if (requestId == HomeProjectviewmodel.mGetSerialNoProfileRequest && response is LicenseSetting)
                {
                    // This case is tested after the Pluto case, so a reply that matches both types
                    // takes the Pluto path.
                    HomeProjectviewmodel.onDeviceConnected(response);
                }
            }
            else
            {
                if (requestId == ListofPanleviewmodel.mGetSerialNoProfileRequest && response is LicenseSetting)
                {
                    LicenseSetting fsetting = (response as LicenseSetting);
                    ListofPanleviewmodel.onDeviceConnected(fsetting);

                }
                
            }
        }

        /// <summary>
        /// Progress updates are accepted and discarded; only onSuccess and onFailure reach the view
        /// models.
        /// </summary>
        public void Report(object value)
        {
            
        }
    }
}
