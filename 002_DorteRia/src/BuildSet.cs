using System;

/// <summary>What this build talks to: its store and the game server.</summary>
public static class BuildSet
{
    public enum PlatformType
    {
        android,
        amazon,
        ios
    }

    public static PlatformType CurrentPlatformType = PlatformType.android;

    /// <summary>The game server's address, ending in "/": the setting GAME_SERVER_URL, else this machine.</summary>
    public static string ServerURL = WithSlash(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/");

    static string WithSlash(string url)
    {
        return url.EndsWith("/") ? url : url + "/";
    }
}
