/*
 * Platform contract for analytics reporting. Plain events carry a name with optional string
 * attributes or one attribute pair. The typed overloads take a job, device, panel or
 * advanced-settings model, and each platform decides which of its fields it reports.
 */
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;

namespace HydraCrossPlatform.Utils
{
    /// <summary>
    /// Analytics sessions, events, screens and users; each platform sends them to its analytics
    /// service.
    /// </summary>
    public interface IAnalyticsManager
    {
        void OpenSession();

        void CloseSession();

        void TagEvent(string eventName);

        void TagEvent(string eventName, IDictionary<string, string> attributes);

        /// <summary>
        /// Adds to the two-argument form a numeric value that the platform reports with the event.
        /// </summary>
        void TagEvent(string eventName, IDictionary<string, string> attributes, long customerValueIncrease);

        void TagEvent(string eventName, string attributeName, string attributeValue);

        void TagJobAdvancedSettings(string eventName, GeneralOptionsDataModel model);

        void TagJobEvent(string eventName, JobSiteModel job);

        void TagDeviceEvent(string eventName, DeviceDetailModel model);

        void TagPanelEvent(string eventName, PanelDetailsModel panel);

        void TagScreen(string screenName);

        void TagUserLogin();

        void TagUserLogout();

        void TagUserRegister(UserDetailsModel user);
    }
}
