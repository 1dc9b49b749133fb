/*
 * Forwards custom events and purchase transactions unchanged to Unity Analytics through a static
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticManager : MonoBehaviour
{
    public static AnalyticManager Instance { get; private set; }

    private void Awake() {
        // Callers can reach Instance only after this Awake has run, and a second instance would
        // replace the first.
        Instance = this;
    }

    void Example() {
    }

    public void SendCustomEvent(string eventName, Dictionary<string, object> eventData) {
        Analytics.CustomEvent(eventName, eventData);
    }

    // for monetization event
    public void SendTransaction(string productId, decimal price, string currency, string receiptData, string signature) {
        Analytics.Transaction(productId, price, currency, receiptData, signature);
    }
}
