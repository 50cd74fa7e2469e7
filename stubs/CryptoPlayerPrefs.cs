// A replacement for the CryptoPlayerPrefs asset: ints kept in memory for the run.
using System.Collections.Generic;

public static class CryptoPlayerPrefs
{
    static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;

    public static void SetInt(string key, int value) => values[key] = value;
}
