// Stand-in for Unity's social platform API (Game Center): no local user is ever signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }
    public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }
    class LocalUser : ILocalUser
    {
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
        /// <summary>
        /// Sends nothing and calls back false at once, where Unity reports to Game Center.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
    }
}
