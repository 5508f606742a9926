// Stand-in for the AppLovin SDK: initialisation only, as the game calls it.
public static class AppLovin
{
    public static bool Initialized { get; private set; }
    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() { Initialized = true; }
}
