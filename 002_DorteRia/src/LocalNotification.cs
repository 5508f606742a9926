/*
 * Wraps a static Android Java plugin class to schedule, cancel and clear local push notifications.
 * Init_Notification must run first: until pluginClass is set, every plugin call is skipped
 * silently, though SendNotification still records its id. Scheduled ids are kept in a static list
 * so that CancelAllPendingNotifications can cancel each one, because the plugin is only ever given
 * single ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalNotification
{
    static AndroidJavaClass pluginClass;
    static string fullClassName = "com.dorteria.androidlocalpush.LocalPushClass";
    /// <summary>
    /// Holds the ids passed to SendNotification, without duplicates. Only
    /// CancelAllPendingNotifications clears it.
    /// </summary>
    static List<int> listPushIDs = new List<int>();

    public static void Init_Notification()
    {
        if (StaticSet.IS_LOG) Debug.Log("Initialize Local Notification");
        pluginClass = new AndroidJavaClass(fullClassName);
    }

    public static int SendNotification(int id, long delayMs, string title, string message, PushType pushType = PushType.PushLongText, string bigIcon = "alarm_icon_large_1_o", bool sound = true, bool vibrate = true, bool lights = true)
    {
        if (listPushIDs.Contains(id) == false)
        {
            listPushIDs.Add(id);
        }

        //	delayMs만큼 지난다음 푸시해라, 딜레이는 초단위
        delayMs = delayMs * 1000;
        Color32 colBlueGray = new Color32(96, 125, 139, 255);
        if (pluginClass != null)
            pluginClass.CallStatic("SetNotification",
                new object[] { id, delayMs, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "alarm_icon_new", colBlueGray.r * 65536 + colBlueGray.g * 256 + colBlueGray.b, Application.bundleIdentifier, (int)pushType });
        return id;
    }

    public static void CancelPendingNotification(int id)
    {
        if (pluginClass != null)
        {
            pluginClass.CallStatic("CancelPendingNotification", new object[] { id });
        }
    }

    public static void CancelAllPendingNotifications()
    {
        //1. for문 돌려서 개별 cancel을 해준다
        for (int i = 0; i < listPushIDs.Count; i++)
        {
            CancelPendingNotification(listPushIDs[i]);
        }

        //2. listPushIDs에 있는 숫자들을 날려?

        listPushIDs.Clear();
    }
    // 알림 표시중인 Notification들을 삭제
    public static void ClearNotifications()
    {
        if (pluginClass != null)
        {
            pluginClass.CallStatic("ClearShowingNotifications");
        }
    }
}
