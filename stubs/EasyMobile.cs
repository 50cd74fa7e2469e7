// A plain stand-in for EasyMobile's store (a billing service) and its native alert. The store answers
// unpaid: Purchase fails unless a test's own call has put the product into Owned, the account's
// purchases. No native alert shows.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public class IAPProduct
    {
        public string Name;
    }

    public static class InAppPurchasing
    {
        public static readonly HashSet<string> Owned = new HashSet<string>();

        public static event Action<IAPProduct> PurchaseCompleted, PurchaseFailed;
        public static event Action RestoreCompleted;

        public static void Purchase(string productName)
        {
            var paid = Owned.Contains(productName);
            Console.WriteLine($"[store] {productName}: {(paid ? "paid" : "unpaid")}");
            (paid ? PurchaseCompleted : PurchaseFailed)?.Invoke(new IAPProduct { Name = productName });
        }

        public static void RestorePurchases()
        {
            foreach (var productName in Owned)
            {
                Console.WriteLine($"[store] {productName}: restored");
                PurchaseCompleted?.Invoke(new IAPProduct { Name = productName });
            }
            Console.WriteLine($"[store] restore completed, {Owned.Count} restored");
            RestoreCompleted?.Invoke();
        }
    }

    public static class NativeUI
    {
        public static bool IsShowingAlert() => false;
    }
}
