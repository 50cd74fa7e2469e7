// A replacement for the CryptoPlayerPrefs asset: ints saved under a key, kept for the run of the player.
using System.Collections.Generic;

public static class CryptoPlayerPrefs
{
    static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;

    public static void SetInt(string key, int value) => values[key] = value;
}
