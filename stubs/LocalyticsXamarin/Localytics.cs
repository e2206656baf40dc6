// Stand-in for LocalyticsXamarin.Android, an analytics service no registry serves: what the app
// tags (sessions, events, screens, customers) is kept in memory, where a test or the start can read
// it; nothing is sent anywhere.
using System.Collections.Generic;

namespace LocalyticsXamarin.Android
{
    public static class Localytics
    {
        static readonly object gate = new object();

        /// <summary>
        /// Everything tagged so far, oldest first: the kind ("event", "screen", "login", "logout",
        /// "register", "intent"), the name and its attributes.
        /// </summary>
        public static List<(string Kind, string Name, IDictionary<string, string> Attributes)> Tagged { get; } =
            new List<(string Kind, string Name, IDictionary<string, string> Attributes)>();

        public static bool IsIntegrated { get; private set; }

        public static bool IsSessionOpen { get; private set; }

        /// <summary>
        /// The customer last logged in or registered; null after a log-out.
        /// </summary>
        public static Customer CurrentCustomer { get; private set; }

        public static void AutoIntegrate(global::Android.App.Application application)
        {
            IsIntegrated = true;
        }

        public static void OpenSession()
        {
            IsSessionOpen = true;
        }

        public static void CloseSession()
        {
            IsSessionOpen = false;
        }

        public static void OnNewIntent(global::Android.App.Activity activity, global::Android.Content.Intent intent)
        {
            Keep("intent", intent?.Action, null);
        }

        public static void TagEvent(string eventName, IDictionary<string, string> attributes)
        {
            Keep("event", eventName, attributes);
        }

        public static void TagEvent(string eventName, IDictionary<string, string> attributes, long customerValueIncrease)
        {
            var values = new Dictionary<string, string>(attributes ?? new Dictionary<string, string>());
            values["customerValueIncrease"] = customerValueIncrease.ToString();
            Keep("event", eventName, values);
        }

        public static void TagScreen(string screenName)
        {
            Keep("screen", screenName, null);
        }

        public static void TagCustomerLoggedIn(Customer customer, string methodName, IDictionary<string, string> attributes)
        {
            CurrentCustomer = customer;
            Keep("login", methodName, attributes);
        }

        public static void TagCustomerLoggedOut(IDictionary<string, string> attributes)
        {
            CurrentCustomer = null;
            Keep("logout", null, attributes);
        }

        public static void TagCustomerRegistered(Customer customer, string methodName, IDictionary<string, string> attributes)
        {
            CurrentCustomer = customer;
            Keep("register", methodName, attributes);
        }

        static void Keep(string kind, string name, IDictionary<string, string> attributes)
        {
            lock (gate)
                Tagged.Add((kind, name, attributes));
        }
    }

    /// <summary>
    /// A customer as the analytics service knows it.
    /// </summary>
    public sealed class Customer
    {
        Customer(string emailAddress, string fullName)
        {
            EmailAddress = emailAddress;
            FullName = fullName;
        }

        public string EmailAddress { get; }

        public string FullName { get; }

        public sealed class Builder
        {
            string emailAddress;
            string fullName;

            public Builder SetEmailAddress(string value)
            {
                emailAddress = value;
                return this;
            }

            public Builder SetFullName(string value)
            {
                fullName = value;
                return this;
            }

            public Customer Build()
            {
                return new Customer(emailAddress, fullName);
            }
        }
    }
}
