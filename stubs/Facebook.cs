// A plain stand-in for the Facebook SDK: LogPurchase prints the price.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) =>
            Console.WriteLine($"[Facebook] purchase {logPurchase} {currency}");
    }
}
