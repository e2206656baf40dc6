/*
 * Sends analytics to Localytics on Android: session lifecycle, screen views, customer login,
 * logout and registration, and named events. Most event helpers build a string dictionary from a
 * model and route it through the two-argument TagEvent. That overload stamps every such event with
 * the device hardware address and the current UTC time before sending. The three-argument overload
 * with a customer value bypasses that stamping. Init hands the Application to Localytics for
 * automatic integration. OnNewIntent forwards activity intents.
 */
using Android.App;
using Android.Content;
using LocalyticsXamarin.Android;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System;
using System.Collections.Generic;
using System.Text;
using LocaCustomer = LocalyticsXamarin.Android.Customer;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    /// <summary>
    /// Implementation of Localytics
    /// </summary>
    public class AnalyticsManager : IAndroidAnalyticsManager
    {
        #region Public methods

        public void CloseSession()
        {
            Localytics.CloseSession();
        }

        public void Init(Application app)
        {
            Localytics.AutoIntegrate(app);
        }

        public void OnNewIntent(Activity activity, Intent intent)
        {
            Localytics.OnNewIntent(activity, intent);
        }

        public void OpenSession()
        {
            Localytics.OpenSession();
        }

        public void TagEvent(string eventName)
        {
            // The null cast selects the dictionary overload rather than the one that takes an
            // attribute name and value. An event without attributes still gets the address and
            // timestamp.
            TagEvent(eventName, null as System.Collections.Generic.IDictionary<string, string>);
        }

        public void TagEvent(string eventName, System.Collections.Generic.IDictionary<string, string> attributes)
        {
            // A missing dictionary is replaced with an empty one, so the stamping below can always
            // add its keys.
            if (attributes == null)
            {
                attributes = new System.Collections.Generic.Dictionary<string, string>();
            }
            // Add writes into the caller's dictionary and throws if it already has either key.
            // Callers must not supply "Device MAC Address" or "Event UTC Timestamp" themselves.
            attributes.Add("Device MAC Address", GetDeviceMacAddress());
            attributes.Add("Event UTC Timestamp", DateTime.UtcNow.ToString());
            Localytics.TagEvent(eventName, attributes);
        }

        public void TagEvent(string eventName, System.Collections.Generic.IDictionary<string, string> attributes, long customerValueIncrease)
        {
            // This overload passes attributes straight through, with no address or timestamp
            // added.
            Localytics.TagEvent(eventName, attributes, customerValueIncrease);
        }

        public void TagEvent(string eventName, string attributeName, string attributeValue)
        {
            // Wraps a single name/value pair in a dictionary, so it gets the same stamping as
            // other events.
            TagEvent(eventName,
                new Dictionary<string, string>()
                {
                    {attributeName,attributeValue},
                });
        }

        public void TagJobAdvancedSettings(string eventName, GeneralOptionsDataModel model)
        {
            TagEvent(eventName,
               new Dictionary<string, string>()
               {
                    {"SiteName",model.SiteName},
                    {"Location",model.Location},
               });
        }

        public void TagJobEvent(string eventName, JobSiteModel job)
        {
            TagEvent(eventName,
               new Dictionary<string, string>()
               {
                    {"Name",job.SiteName},
                    {"Location",job.SiteLocation},
                    {"Type",job.ProjectType},
               }
               );
        }
        public void TagDeviceEvent(string eventName, DeviceDetailModel model)
        {
            // Enum, number and boolean fields are turned into text with ToString, because
            // Localytics attributes are string pairs.
            TagEvent(eventName, new Dictionary<string, string>
            {
                {"Description", model.Description},
               {"Address", model.DeviceAddress},
               {"Category", model.DeviceCategory.ToString()},
               {"Type", model.DeviceType},
               {"Group", model.DeviceGroup.ToString()},
               {"DFullAlarm", model.DFullAlarm.ToString()},
               {"DPreAlarm", model.DPreAlarm.ToString()},
               {"NFullAlarm", model.NFullAlarm.ToString()},
               {"NPreAlarm", model.NPreAlarm.ToString()},
               {"IsEvacuable", model.IsEvacuable.ToString()},
               {"IsLatched", model.IsLatched.ToString()},
               {"IsMigrated", model.ISMigrated.ToString()},
               {"IsMonitored", model.IsMonitored.ToString()},
               {"IsPulseable", model.IsPulseable.ToString()},
               {"IsSilenceable", model.IsSilenceable.ToString()},
               {"IsSounder", model.IsSounder.ToString()},
               {"level", model.level.ToString()},
               {"Mode", model.Mode.ToString()}
            });
        }
        public void TagPanelEvent(string eventName, PanelDetailsModel panel)
        {
            TagEvent(eventName,
               new Dictionary<string, string>()
               {
                    {"Location",panel.PanelLocation},
                    { "Name",panel.PanelName},
                    {"SerialNumber",panel.SerialNumber},
               }
               );
        }

        public void TagScreen(string screenName)
        {
            Localytics.TagScreen(screenName);
        }

        public void TagUserLogin()
        {
            // A login is recorded with an empty customer and the method name "Native", without
            // extra attributes.
            Localytics.TagCustomerLoggedIn(new LocaCustomer.Builder().
                Build(), "Native", null);
        }

        public void TagUserLogout()
        {
            Localytics.TagCustomerLoggedOut(null);
        }

        public void TagUserRegister(UserDetailsModel user)
        {
            // The customer's email address and full name come from the user model. Designation and
            // organisation go as registration attributes.
            var customer = new LocaCustomer.Builder().
                SetEmailAddress(user.EmailID).
                SetFullName(user.UserName).
                Build();
            Localytics.TagCustomerRegistered(customer, "Native", new Dictionary<string, string>()
            {
                {"Designation",user.Designation },
                {"Organization",user.Organization}
            });
        }

        private static string GetDeviceMacAddress()
        {
            // Walks the network interfaces in the order the platform lists them. The first one
            // that reports a hardware address wins.
            foreach (var adapter in (System.Collections.IEnumerable)Java.Util.Collections.List(Java.Net.NetworkInterface.NetworkInterfaces))
            {
                // get hardware address (mac address might not be supported)
                var mac = (adapter as Java.Net.NetworkInterface)?.GetHardwareAddress();

                // check whether mac address exists
                if (mac != null)
                {
                    var virtualAddress = new StringBuilder();
                    foreach (var b in mac)
                    {
                        // Each byte is masked to 0–255 and written as two uppercase hex digits
                        // followed by a colon. For example, bytes 0x0A, 0x1B, 0xFF give
                        // "0A:1B:FF:" before the trailing colon is removed.
                        virtualAddress.Append((b & 0xFF).ToString("X2") + ":");
                    }
                    virtualAddress.Remove(virtualAddress.Length - 1, 1);
                    return virtualAddress.ToString();
                }
            }
            // This fixed text is returned when no interface exposes a hardware address.
            return "NoMac";
        }
        #endregion Public methods
    }
}
