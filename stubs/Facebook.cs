// A plain stand-in for the Facebook SDK: LogPurchase prints what it was given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) =>
            Console.WriteLine($"[Facebook] purchase {logPurchase} {currency} {string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"))}");
    }
}
