/*
 * Shows a timed event button near a screen corner that is clickable only while GameEventManager
 * reports an available, unpaid event. Start either begins the event at once or registers
 * StartEvent as a callback. StartEvent enables the collider and runs a once-per-second countdown
 * coroutine. The countdown swaps to the hurry icon when under 24 hours are left and calls
 * DisableEventState when the event ends. A click opens the event popup.
 */
using Buggle2.GameStart;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Btn_DefaultEvent : MonoBehaviour
{
    /// <summary>
    /// goIconObject and timeText always point at the icon and label in use; SwithcToInHurryObject
    /// repoints them to the hurry versions.
    /// </summary>
    [SerializeField] private GameObject goIconObject;
    [SerializeField] private tk2dTextMesh timeText;
    [SerializeField] private GameObject goInHurryObject;
    [SerializeField] private tk2dTextMesh inHurryTimeText;

    private Coroutine coRoutine;
    /// <summary>
    /// One-way flag: once set, the hurry icon stays for the rest of this object's life.
    /// </summary>
    private bool isSwitched;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;
        GetComponent<tk2dCameraAnchor>().AnchorToNativeBounds = false;

        float iPhoneXMargin = iPhoneXUIPositionSetter.iPhoneXMargin(true);
        GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-73f, -450f + iPhoneXMargin);
        // Clicks are blocked until StartEvent turns the collider back on.
        GetComponent<Collider>().enabled = false;

        if (GameEventManager.Instance.IsEventAvailableAndNotPayed())
        {
            StartEvent();
        }
        else
        {
            // StartEvent is handed to GameEventManager to run later instead of starting now.
            GameEventManager.Instance.RegistEvent(StartEvent);
        }
    }

    private void SwithcToInHurryObject()
    {
        if (isSwitched)
            return;

        isSwitched = true;

        goIconObject.SetActive(false);

        goInHurryObject.SetActive(true);

        goIconObject = goInHurryObject;
        timeText = inHurryTimeText;
    }

    private void StartEvent()
    {
        // This is checked before the icon is shown, so an event with less than a day left never
        // flashes the normal icon.
        if (GameEventManager.Instance.GetCurrentEventTimeLeft().TotalHours < 24)
        {
            SwithcToInHurryObject();
        }

        GetComponent<Collider>().enabled = true;
        goIconObject.SetActive(true);
        coRoutine = StartCoroutine(CoUpdateTimer());
    }

    public void DisableEventState()
    {
        GetComponent<Collider>().enabled = false;
        goIconObject.SetActive(false);

        if (coRoutine != null)
        {
            StopCoroutine(coRoutine);
        }
    }

    private void OnDisable()
    {
        if (coRoutine != null)
        {
            StopCoroutine(coRoutine);
        }
    }

    /// <summary>
    /// Unity stops a behaviour's coroutines when its object is deactivated, so the timer is
    /// restarted here, but only if StartEvent has run before.
    /// </summary>
    private void OnEnable()
    {
        if (coRoutine != null)
        {
            coRoutine = StartCoroutine(CoUpdateTimer());
        }
    }

    IEnumerator CoUpdateTimer()
    {
        while(GameEventManager.Instance.IsEventAvailableAndNotPayed())
        {
            TimeSpan timeLeft = GameEventManager.Instance.GetCurrentEventTimeLeft();
            if(timeLeft.TotalHours < 24)
            {
                SwithcToInHurryObject();
                // For example, 5 h 3 min 9 s left shows 05:03:09, while 30 h left shows 01 days
                // because TotalDays 1.25 is truncated.
                timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
            }
            else
            {
                timeText.text = string.Format("{0:D2} days", (int)timeLeft.TotalDays);
            }
        

            yield return new WaitForSeconds(1);
        }

        DisableEventState();
        yield break;
    }
    /// <summary>
    /// Re-anchors the button to the upper-right corner with Start's pixel offset; the collider and
    /// the timer are left as they are.
    /// </summary>
    public void Force_Start()
    {
        if (StaticSet.IS_LOG_WORLDMAP)
        {
            Debug.Log("Btn_DefaultEvent / Force_Start");
        }
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;
        float iPhoneXMargin = iPhoneXUIPositionSetter.iPhoneXMargin(true);
        GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-73f, -450f + iPhoneXMargin);

    }

    private void OnClick()
    {
        AudioPlay_Manager.Lobby_Play_ShowPopup();

        // Clicks are ignored while the player picture is moving, though the sound has already
        // played.
        if (GameStartDatas.isPlayerPictureMoving == true)
        {
            if (StaticSet.IS_LOG_WORLDMAP)
            {
                Debug.Log("out because of isPlayerPictureMoving is true");
            }
            return;
        }

        Core.popupManager.TurnOffAll();
        Core.popupManager.TurnOn(PopupManager.PopupType.DefaultEvent);
        Core.popupManager.defaultEventPopup.GetComponent<Popup_DefaultEvent>().Force_Start();

    }
}
