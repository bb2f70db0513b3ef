// Stand-in for the in-app billing service (PriveLio.Store.UncleBill); plain replacement: nobody pays, nothing is restored,
// unless a test answers the purchase through TestPurchaseAnswer.
using System;
using UnityEngine;

namespace PriveLio.Store
{
    public class UncleBill
    {
        // Not billing API: a test's own answer to a purchase request (price id -> paid). Null: unpaid.
        public static Func<string, bool> TestPurchaseAnswer;

        public static bool IsRich { get { return false; } }

        public static void AskForBuy(string priceId, bool consumable, Action<bool> callback)
        {
            bool paid = TestPurchaseAnswer != null && TestPurchaseAnswer(priceId);
            Debug.Log("UncleBill.AskForBuy " + priceId + (consumable ? " (consumable)" : "") + ": " + (paid ? "paid" : "unpaid"));
            if (callback != null)
                callback(paid);
        }

        public static void RestoreAllPurchases(Action<string[]> callback)
        {
            Debug.Log("UncleBill.RestoreAllPurchases: nothing to restore");
            if (callback != null)
                callback(new string[0]);
        }
    }
}
