/*
 * Holds one timed event built from server data, turning Unix-second start and end times into
 * DateTime values and checking them against a UTC or local clock. An event counts as available
 * only when its enabled flag is set and the current time lies strictly between start and end. The
 * paid check also requires the paying flag to be false, and PurchaseItem can change that flag
 * afterwards.
 */
using System;

public abstract class EventBase
{
    public int productID;
    public string productName;

    private bool isEventEnabled;
    private DateTime dtStartTime;
    private DateTime dtEndTime;
    private Int64 lTimeLeftFromServer;
    private bool bIsPayingUser;

    private bool isUTCBaseEvent;

    public EventBase(JSON_EventData info, bool isUTC = true)
    {
        productID = info.product_id;
        productName = info.product_name;

        isEventEnabled = info.enabled;

        // Adds the value as seconds to the Unix epoch; the resulting DateTime has unspecified
        // kind, so comparisons with Now ignore time zone.
        dtStartTime = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(info.start_time);
        dtEndTime = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(info.end_time);

        lTimeLeftFromServer = info.left_time;
        bIsPayingUser = info.ev_paying_user;

        isUTCBaseEvent = isUTC;
    }

    /// <summary>
    /// Picks the clock from the constructor flag, which defaults to UTC.
    /// </summary>
    DateTime Now
    {
        get
        {
            return isUTCBaseEvent ? DateTime.UtcNow : DateTime.Now;
        }
    }

    /// <summary>
    /// UTC 기반으로 체크된 이벤트가 시작&종료됐는지, 결제했는지를 확인해서 적합 여부를 반환한다.
    /// </summary>
    public bool IsEventAvailableAndNotPayed()
    {
        bool isAvilabaleEvent = false;

        if (isEventEnabled)
        {
            if (dtEndTime > Now && dtStartTime < Now)
            {
                if (!bIsPayingUser)
                {
                    isAvilabaleEvent = true;
                }
            }
        }

        return isAvilabaleEvent;
    }

    /// <summary>
    /// UTC 기반으로 체크된 이벤트가 시작&종료됐는지를 확인해서 적합 여부를 반환한다.
    /// </summary>
    public bool IsEventAvailable()
    {
        bool isAvilabaleEvent = false;

        if (isEventEnabled)
        {
            if (dtEndTime > Now && dtStartTime < Now)
            {
                isAvilabaleEvent = true;
            }
        }

        return isAvilabaleEvent;
    }

    public TimeSpan GetCurrentEventTimeLeft()
    {
        // Goes negative once the end time has passed.
        var ret = dtEndTime - Now;
        return ret;
    }

    public void PurchaseItem(bool isSuccess)
    {
        // A failed purchase passes false and so clears the paying flag.
        bIsPayingUser = isSuccess;
    }
}
