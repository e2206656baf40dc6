using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using HydraCrossPlatform.Views;
using BraneRen;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using Xamarin.Forms;
using static Honeywell.EVVOTRO.Tools.ExceptionHandling.Error;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Routes the serial-number reply to exactly one of two screens, fixed at construction; the
    /// other field stays null.
    /// </summary>
    class GetSerialNumberRequestor<T> : IRequestor<T>, IProgress<object>
    {

        private HomeViewModel Homeviewmodel;
        private ListOfPanelsPageViewModel ListofPanleviewmodel;

        /// <summary>
        /// Anything that is not a HomeViewModel is cast to ListOfPanelsPageViewModel, so passing
        /// any other type throws InvalidCastException here.
        /// </summary>
        public GetSerialNumberRequestor(Object viewmodel)
        {
            if (viewmodel is HomeViewModel)
            {
                Homeviewmodel = (HomeViewModel)viewmodel;
            }
            else
            {
                ListofPanleviewmodel = (ListOfPanelsPageViewModel)viewmodel;
            }
        }


        public void onFailure(int requestId, Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
        {
            if (Homeviewmodel != null)
            {
                // A message is supplied only when the error carries none, so a more specific cause
                // from the communicator is kept.
                if (error.Data == null)
                    error.Data = new Exception("Failed to retrieve Panel Serial number. Please try again.");
                Homeviewmodel.onDeviceConnectionFailed(error);
            }
            else
            {
                if(error.Data == null)
                    error.Data = new Exception("Failed to retrieve Panel Serial number. Please try again.");
                ListofPanleviewmodel.onDeviceConnectionFailed(error);
            }
        }

        public void onSuccess(int requestId, T response)
        {
            if (Homeviewmodel != null)
            {
                // Replies with another request id, or a payload that is not a LicenseSetting, are
                // dropped without notifying the screen.
                if (requestId == Homeviewmodel.mGetSerialNoProfileRequest && response is LicenseSetting)
                {
                    LicenseSetting fsetting = (response as LicenseSetting);
                    Homeviewmodel.onDeviceConnected(fsetting);
                    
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
        /// Progress updates are accepted but ignored; only the final success or failure reaches the
        /// screen.
        /// </summary>
        public void Report(object value)
        {
            
        }
    }
}
