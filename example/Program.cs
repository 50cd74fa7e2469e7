// The start, which does Unity's part (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    public static IAPController Shop;

    public static void Build(params string[] device)
    {
        Player.Launch();
        // Only exactly four device words replace the desktop defaults that Launch just set, for
        // example "Android 1440 3040 420"; any other count keeps 1920 by 1080 at 96 dpi on
        // LinuxPlayer. A platform name that is not in the enum, or a number that fails to parse,
        // throws out of Build.
        if (device.Length == 4)
        {
            Application.platform = Enum.Parse<RuntimePlatform>(device[0]);
            Screen.width = int.Parse(device[1]);
            Screen.height = int.Parse(device[2]);
            Screen.dpi = float.Parse(device[3], CultureInfo.InvariantCulture);
        }
        // AddComponent runs Awake at once, so the static instance is set here, before the popups
        // are assigned. Start waits for the first frame of Player.Run.
        var menu = new GameObject("Menu").AddComponent<MenuController>();
        menu.gdprPopup = new GameObject("GDPR popup");
        // The GDPR popup starts hidden until CheckAndShowGDPRPopup shows it; the revive popup
        // keeps the default active state.
        menu.gdprPopup.SetActive(false);
        menu.revivePopup = new GameObject("Revive popup");
        new GameObject("Ads").AddComponent<AdController>();
        Shop = new GameObject("Shop").AddComponent<IAPController>();
        Shop.noAdsSprite = new GameObject("No-Ads button").AddComponent<SpriteRenderer>();
        Shop.noAdsSprite.sprite = new Sprite { name = "No-Ads" };
        Shop.proSprite = new Sprite { name = "Pro" };
    }

    static void Main(string[] args)
    {
        Build(args);
        // One second is fifty frames of 0.02, so every Start runs and the answers that the SDKs
        // queued for later are delivered before the first command is read.
        Player.Run(1);
        // Reads commands until standard input ends, when ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "wait")
            {
                // "wait 2.5" advances the loop by 2.5 seconds; invariant parsing makes the decimal
                // mark a dot whatever the machine's culture.
                Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                continue;
            }
            if (words[0] == "click") MoPub.ClickAd(words[1]);
            else Call(words);
            // A click or call answers only on a later frame, so a tenth of a second (five frames)
            // lets those answers arrive before the next line.
            Player.Run(0.1f);
        }
    }

    // Only a completed purchase calls ProVersionEnabled, so that the purchase check stays in force.
    static void Call(string[] words)
    {
        // The first word picks the live instance by class name; an unknown name gives null, which
        // ends as "no such method".
        MonoBehaviour target = words[0] switch
        {
            nameof(AdController) => AdController.adControllerInstance,
            nameof(IAPController) => Shop,
            nameof(MenuController) => MenuController.menuCInstance,
            _ => null
        };
        // A method matches by its name and by the count of words left after the two leading ones:
        // "IAPController PurchaseNoAds" needs a method with no parameters. With DeclaredOnly,
        // inherited members such as StartCoroutine cannot be called.
        var method = target?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
            .FirstOrDefault(m => m.Name == words.ElementAtOrDefault(1) && m.Name != nameof(AdController.ProVersionEnabled) && m.GetParameters().Length == words.Length - 2);
        if (method == null)
        {
            Console.WriteLine($"no such method: {string.Join(' ', words)}");
            return;
        }
        // Each word after the method name is converted to its parameter's type, so "MenuController
        // GDPRPopupAnswer true" passes the bool true. Text that cannot be converted throws.
        var arguments = method.GetParameters().Select((parameter, i) => Convert.ChangeType(words[i + 2], parameter.ParameterType, CultureInfo.InvariantCulture));
        var result = method.Invoke(target, arguments.ToArray());
        if (method.ReturnType != typeof(void)) Console.WriteLine($"{words[1]} returned {result}");
    }
}
