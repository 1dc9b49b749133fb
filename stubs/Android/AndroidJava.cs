// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass) and, behind
// "com.unity3d.player.UnityPlayer".currentActivity, for the Google Play billing service that the
// game's Java side talks to. Billing cannot be had here: this store answers through AndroidMessager's
// own callbacks, by GameObject name, as the real bridge does, and answers every purchase unpaid
// unless a test's own call sets AnswerPaid.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() { return new T(); }
        public void Call(string methodName, params object[] args) { GooglePlayStore.Receive(methodName, args.Select(a => a?.ToString()).ToArray()); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    /// <summary>The store behind the bridge.</summary>
    public static class GooglePlayStore
    {
        /// <summary>The GameObject the Java side sends its answers to.</summary>
        public static string Receiver = "AndroidMessager";
        /// <summary>Whether the billing client sets up (GOOGLE_PLAY_OFFLINE=1 says no); when false the store is never ready.</summary>
        public static bool Connected = Environment.GetEnvironmentVariable("GOOGLE_PLAY_OFFLINE") != "1";
        /// <summary>Only a test's own call sets this: then a purchase is answered as paid.</summary>
        public static bool AnswerPaid;
        static int orders;
        static bool told;

        /// <summary>As the Java side does once the receiver exists: billing set up, reported by name.</summary>
        internal static void Poll()
        {
            if (told || !Connected || GameObject.Find(Receiver) == null) return;
            told = true;
            Engine.SendMessage(Receiver, "OnBillingClientSetupFinished", "");
        }

        internal static void Receive(string method, string[] args)
        {
            Debug.Log("Store " + method + " " + string.Join(" ", args));
            switch (method)
            {
                case "querySkuDetails":
                    // The store's own titles and prices cannot be had: a placeholder title and price per sku.
                    Engine.SendMessage(Receiver, "OnSkuDetailsQueryFinished",
                        string.Join("%%", args[0].Split(new[] { ";;" }, StringSplitOptions.RemoveEmptyEntries).Select(s => s + ";;" + s + ";;0.99")));
                    break;
                case "startPurchase":
                    Engine.SendMessage(Receiver, "OnPurchasesUpdated", AnswerPaid ? args[0] + ";;token" + (++orders) : "");
                    break;
                case "startConsume":
                    Engine.SendMessage(Receiver, "OnConsumeFinished", args[0] + ",0");
                    break;
            }
        }
    }
}
