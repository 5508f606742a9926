using System;
using UnityEngine;

public class GameEventManager : MonoBehaviour
{
    EventBase currentEvent;
    Action reservedAction;

    #region Static Instance Section
    static GameEventManager instance = null;
    public static GameEventManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameEventManager>();
                if (instance == null)   // 만약 여전히 못찾는다면?
                {
                    var obj = new GameObject("_GameEventManager"); // 오브젝트를 만들고
                    instance = obj.AddComponent<GameEventManager>(); // 컴포넌트를 통채로 추가해서 넣어준다.
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// 로비 설정 값을 받아와서 각 이벤트 객체를 초기화하여 GameEventManager를 초기화하는 함수
    /// </summary>
    /// <param name="eventData">서버에서 받은 이벤트 설정 정보가 담긴 JSON 데이터</param>
    public void InitGameEventManager(JSON_EventData eventData)
    {
        // 현재 버전에 대한 업데이트 이벤트일 경우, 해당 이벤트를 무시한다
        string appVer = StaticSet.AppVer.Replace(".", string.Empty);

        if (int.Parse(appVer) < eventData.min_version)
            return;

        currentEvent = new SalesEvent(eventData);

        // 가장 최근에 등록했던 이벤트를 처리한다.
        if (reservedAction != null)
        {
            if (currentEvent.IsEventAvailableAndNotPayed())
            {
                reservedAction();
            }
            reservedAction = null;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
#endregion

    #region Interface section
    public void RegistEvent(Action eventEnabled)
    {
        reservedAction = eventEnabled;
    }

    public TimeSpan GetCurrentEventTimeLeft()
    {
        return currentEvent.GetCurrentEventTimeLeft();
    }
    #endregion

    public bool IsEventAvailable()
    {
        if (null == currentEvent)
        {
            return false;
        }

        return currentEvent.IsEventAvailable();
    }

    public bool IsEventAvailableAndNotPayed()
    {
        if (null == currentEvent)
        {
            return false;
        }

        return currentEvent.IsEventAvailableAndNotPayed();
    }

    public int GetProductID()
    {
        return currentEvent.productID;
    }

    public string GetProductName()
    {
        return currentEvent.productName;
    }

    public void PurchaseItem(bool isSuccess)
    {
        currentEvent.PurchaseItem(isSuccess);
    }
}
