using UnityEngine;

using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// Thin wrapper over Unity Analytics calls.
/// </summary>
public class CUnityAnalytics
{
    public void send_user_info(string id, Gender gender, int birth_year) {
        // These user attributes apply to the events sent after them.
        Analytics.SetUserId(id);
        Analytics.SetUserGender(gender);
        Analytics.SetUserBirthYear(birth_year);
    }
    /// <summary>
    /// 인앱결제(IAP, in-app purchase) - 아이템 결제에 대한 정보
    /// </summary>
    /// <param name="product_id"></param>
    /// <param name="amount"></param>
    /// <param name="currency"></param>
    /// <param name="receiptPurchaseData"></param>
    /// <param name="signature"></param>
    public void send_transaction(string product_id, decimal amount, string currency, string receiptPurchaseData = null, string signature = null)
    {
        Debug.Log("send_transaction: " + product_id);
         // Receipt and signature are optional. With null the transaction is recorded without
         // receipt data.
         Analytics.Transaction(product_id, amount, currency, receiptPurchaseData, signature);
    }

    // simple event with custom event name
    public void send_event(string key)
    {
        // Sends an event that carries only its name.
        Analytics.CustomEvent(key);
    }

    /// <summary>
    /// 이벤트를 보낸다.
    /// </summary>
    /// <example>
    ///		Dictionary<string, object> eventData = new Dictionary<string, object>();
    ///		eventData.Add("mode", gameMode);
    ///		eventData.Add("map", mapName);
    ///		eventData.Add("score", totalScore);
    ///		eventData.Add("time", timeTaken);
    ///		CUnityServiceManager.Instance.analytics.send_event("wonOnLevel", eventData);
    /// </example>
    /// <param name="key"></param>
    /// <param name="data"></param>
    public void send_event(string key, Dictionary<string, object> data) {
        // Each dictionary entry becomes a named parameter of the event.
        Analytics.CustomEvent(key, data);
    }
}
