// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid unless a test's own code sets Paid.
using System;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        /// <summary>Answer given to every purchase; only a test's own code may set it.</summary>
        public static bool Paid;

        public static void Purchase(string productId, bool consumable, Action<bool> done)
        {
            Console.WriteLine("Store: " + productId + " asked; " + (Paid ? "paid" : "unpaid"));
            done?.Invoke(Paid);
        }
    }
}
