// Stand-in for Unity's engine: Unity Analytics (events logged to the console) and Unity Ads (an ad
// reports a finished view).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Unknown = 2,
    }

    public static class Analytics
    {
        static void Send(string line) => Debug.Log("[Analytics] " + line);

        public static void SetUserId(string userId) => Send("SetUserId " + userId);
        public static void SetUserGender(Gender gender) => Send("SetUserGender " + gender);
        public static void SetUserBirthYear(int birthYear) => Send("SetUserBirthYear " + birthYear);

        /// <summary>
        /// The receipt and signature are left out of the logged line here, whereas Unity Analytics
        /// sends them with the transaction.
        /// </summary>
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
            Send(string.Format("Transaction {0} {1} {2}", productId, amount, currency));

        public static void CustomEvent(string customEventName) => Send("CustomEvent " + customEventName);

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Send("CustomEvent " + customEventName + " {" +
                 string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)) + "}");
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static string gameId { get; private set; } = "";

        public static void Initialize(string appId)
        {
            gameId = appId;
            isInitialized = true;
        }

        /// <summary>
        /// Once initialized, every placement reads as ready here, whereas Unity reports readiness
        /// for each placement separately.
        /// </summary>
        public static bool IsReady(string placementId) => isInitialized;

        // Every ad is watched to its end.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Advertisement] Show " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
