using System;
using UnityEngine;

namespace DorteRia.Data
{
    /// <summary>Session flags and the notice's "don't show today" choice, which is kept across runs.</summary>
    public static class c_data
    {
        /// <summary>The server greeted a returning player (gameinfo's welcome).</summary>
        public static bool isWelcomeBack;

        public static int GetDontShowNoticeToday()
        {
            return PlayerPrefs.GetInt("DONT_SHOW_NOTICE_TODAY", 0);
        }

        public static void SetDontShowNoticeToday(int value)
        {
            PlayerPrefs.SetInt("DONT_SHOW_NOTICE_TODAY", value);
        }

        public static DateTime GetLastNoticeTime()
        {
            long ticks;
            return long.TryParse(PlayerPrefs.GetString("LAST_NOTICE_TIME", ""), out ticks) ? new DateTime(ticks) : DateTime.MinValue;
        }

        public static void SetLastNoticeTime(DateTime time)
        {
            PlayerPrefs.SetString("LAST_NOTICE_TIME", time.Ticks.ToString());
        }
    }
}
