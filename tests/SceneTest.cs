using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches a fresh scene as the example builds it.
public abstract class SceneTest
{
    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("GDPR_APPLIES", null);
        Launch(false);
    }

    // What the stand-ins kept goes, but for the saved prefs on a later launch.
    protected static void Launch(bool later, params string[] device)
    {
        var fields = typeof(MoPub).Assembly.GetTypes().Where(type => !later || type != typeof(CryptoPlayerPrefs))
            .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
        foreach (var field in fields.Where(field => !field.IsLiteral))
        {
            if (field.IsInitOnly) field.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(field.GetValue(null), null);
            else field.SetValue(null, null);
        }
        Scene.Build(device);
    }

    protected static int Reported(string eventName) => AppsFlyer.TrackedEvents.Count(name => name == eventName);
}
