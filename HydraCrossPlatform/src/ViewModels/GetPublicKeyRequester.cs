/*
 * Receives the results of panel requests and passes each one to a home panel view model, choosing
 * the handler by which of the view model's stored request ids the result carries: public key,
 * session id or session verification. Failures get a default message when they carry none, then go
 * to the view model's connection-failure handler. State lives only in the view model; this class
 * keeps just a reference to it.
 */
using System;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels
{
    class GetPublicKeyRequester<T> : IRequestor<T>, IProgress<object>
    {
        private HomeProjectPanelViewModel Homeviewmodel;

        /// <summary>
        /// The view model is kept only when it is a HomeProjectPanelViewModel; any other object, or
        /// null, leaves Homeviewmodel null, so both callbacks then do nothing.
        /// </summary>
        public GetPublicKeyRequester(Object viewmodel)
        {
            if (viewmodel is HomeProjectPanelViewModel)
            {
                this.Homeviewmodel = (HomeProjectPanelViewModel)viewmodel;
            }
        }

        public void onFailure(int requestId, Error error)

        {
            if (this.Homeviewmodel != null)
            {
                // A default message is added only when the error has no exception, so existing
                // error detail is passed on unchanged.
                if (error.Data == null)
                {
                    error.Data = new Exception("Failed to retrieve Panel Public Key/ Session Id. Please try again.");
                }
                Homeviewmodel.onDeviceConnectionFailed(error);
            }
        }

        public void onSuccess(int requestId, T response)
        {
            if (this.Homeviewmodel != null)
            {

                // The view model must have recorded each request id before the response arrives; a
                // response whose id matches none of the three is ignored.
                if (requestId == this.Homeviewmodel.mGetPublicKeyProfileRequest)
                {
                    // A LicenseSetting response goes straight to onDeviceConnected, while a
                    // PlutoLicenseSetting response goes through the key handling below.
                    if (response is LicenseSetting)
                    {

                        LicenseSetting outputModel = response as LicenseSetting;
                        Homeviewmodel.onDeviceConnected(outputModel);
                    }
                    else if (response is PlutoLicenseSetting)
                    {
                        // For a valid key, the shared secret is generated from the static
                        // PlutoLicenseSetting.PanelPubKey, not from the response instance, before
                        // the view model is notified.
                        if ((response as PlutoLicenseSetting).IsValidPubKeyReceived == true)
                        {
                            // Get Ecdh Secret Key from generate Client And Panel PubKeys
                            Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands.CryptographyAgent.GenerateEcdhScreteKey(PlutoLicenseSetting.PanelPubKey);
                            this.Homeviewmodel.OnPubKeySuccess(response);
                        }
                        else
                        {
                            this.Homeviewmodel.OnEcryptSupportSuccess(response);
                        }
                    }
                }
                else if (requestId == this.Homeviewmodel.mGetSessonIdProfileRequest)
                {
                    if (response is PlutoLicenseSetting)
                    {
                        // A session id response without IsSessionIdRecived set is dropped, and no
                        // failure callback is raised.
                        if ((response as PlutoLicenseSetting).IsSessionIdRecived == true)
                        {
                            this.Homeviewmodel.OnRespGetSessionId(response);
                        }
                    }
                }
                else if (requestId == this.Homeviewmodel.mVerifySessionIdProfileRequest)
                {
                    if (response is VerifySessionIdModel)
                    {
                        // The busy flag and both activity labels are cleared before either outcome
                        // is handled.
                        this.Homeviewmodel.IsBusy = false;
                        this.Homeviewmodel.FetchingActivityLabel = string.Empty;
                        this.Homeviewmodel.ReceivingActivityLabel = string.Empty;

                        // The outcome is read from a static member of VerifySessionIdModel, not
                        // from the response object.
                        if (VerifySessionIdModel.IsSessionIdAuthenticated == true)
                        {
                            Homeviewmodel.onDeviceConnected(this.Homeviewmodel.PlutoPanelCapabilty);
                            Homeviewmodel.PopulateToastMessageToUI("Encrypted Connection Done!!!");
                        }
                        else
                        {
                            Homeviewmodel.PopulateToastMessageToUI("Session ID Authentication Failed !!!");

                            // This builds a new Error with the same default text as onFailure but
                            // sends it to OnAuthenticationFail instead of
                            // onDeviceConnectionFailed.
                            Error error = new Error();
                            error.Data = new Exception("Failed to retrieve Panel Public Key/ Session Id. Please try again.");
                            this.Homeviewmodel.OnAuthenticationFail(error);
                        }
                    }
                }
            }
        }
        public void Report(object value)
        {

        }
    }
}
