using Xunit;

// The game and the Unity stand-in keep static state (objects, scenes, clock, prefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup
{
    // The tests keep their prefs and files apart from those of the start.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void OwnDataFolder() => System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
        System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in-tests"));

    // The texts of a test are its own: none asks the texts service for its sheets.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void TextsGivenByTheTests() => typeof(Core.TranslationModule.TranslationsAPIHandler)
        .GetField("_isFetched", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);

    // Listeners of the game's static event bus belong to the objects of one test only.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void ClearEventBusOnReset() => UnityEngine.Runtime.OnReset += () =>
    {
        foreach (var name in new[] { "_listeners", "_onceListeners" })
        {
            var field = typeof(Core.EventManager.EventManager).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            field.FieldType.GetMethod("Clear").Invoke(field.GetValue(null), null);
        }
        // Nor does a session of one test go on in the next, nor its requests queue the next one's.
        Core.Others.SessionController.RebootState();
        var queue = typeof(RequestsController).GetField("_requestsQueue", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        queue.GetType().GetMethod("Clear").Invoke(queue, null);
        // Buy buttons of an earlier test hear no purchase of this one.
        foreach (var name in new[] { "OnPurchaseError", "OnInitialized" })
            typeof(Core.IAP.JalleviaStoreManager).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    };
}
