// Stand-in for the Plugin.StoreReview package, which no registry serves: there is no app store
// here, so opening the review page opens nothing; the request is recorded and announced instead.
using System;
using System.Collections.Generic;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static StoreReviewImplementation Current { get; } = new StoreReviewImplementation();
    }

    public class StoreReviewImplementation
    {
        /// <summary>
        /// The app ids whose review page was asked for, oldest first.
        /// </summary>
        public List<string> RequestedAppIds { get; } = new List<string>();

        /// <summary>
        /// Raised with the app id on each request, e.g. for the start to show it on screen.
        /// </summary>
        public event Action<string> StoreReviewPageRequested;

        public void OpenStoreReviewPage(string appId)
        {
            RequestedAppIds.Add(appId);
            StoreReviewPageRequested?.Invoke(appId);
        }
    }
}
