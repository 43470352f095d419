using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.IAP;

namespace DRARITEC.Statistics
{
    /// <summary>
    /// Sends statistics as Google Analytics hits: scenes as screen views, everything else as
    /// events whose category is the Category name and whose label lists the data as key=value
    /// pairs separated by ';'.
    /// </summary>
    public class GaStatSender : IStatSender
    {
        private const string UserCategory = "User";

        [Dependency]
        public GoogleAnalyticsV3 GoogleAnalytics { get; set; }

        public void Init()
        {
            GoogleAnalytics.StartSession();
        }

        public void SendRegistration()
        {
            GoogleAnalytics.LogEvent(UserCategory, "Registration", string.Empty, 0);
        }

        public void SendLogin()
        {
            GoogleAnalytics.LogEvent(UserCategory, "Login", string.Empty, 0);
        }

        public void SceneStart(string location)
        {
            GoogleAnalytics.LogScreen(location);
        }

        public void SendEvent(string eventName, Category category, IDictionary<string, object> data)
        {
            string label = string.Join(";", data.Select(pair => pair.Key + "=" + pair.Value).ToArray());
            GoogleAnalytics.LogEvent(category.ToString(), eventName, label, 0);
        }

        /// <summary>
        /// The value is the purchase start time in unix seconds.
        /// </summary>
        public void SendPurchase(IProduct product, DateTime purchaseStartTime)
        {
            GoogleAnalytics.LogEvent(Category.InApp.ToString(), "Purchase", product.Id, purchaseStartTime.ToUnixTimestamp());
        }

        public void Dispose()
        {
            GoogleAnalytics.StopSession();
        }
    }
}
