/*
 * Builds and drives a scrollable notice list in which each entry can expand to show its
 * description. Force_Start builds the item objects once from NoticeManager's notice list, places
 * them down a column and wires each item back to this popup. Items call NoticeItemSelected with
 * their index, which opens or closes descriptions. Each selection recomputes the scroll length,
 * shifts the lower items and moves the content so the open item sits at the top. SelectedItemIndex
 * is the one shared state, with -1 meaning nothing is open. Closing the popup collapses any open
 * item and resets the scroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorteRia.LocalData;

public class Popup_Notice : MonoBehaviour
{
    private const float ItemHeight = 1.3f;
    private const float ItemStartPosY = 0f;
    private const float ItemBasicScrollRange = 5.2f;
    private const int MaxItemCountInScreen = 3;
    private const float DescriptionBoxHeight = 3.28f;

    public GameObject ItemScroll;
    public GameObject ItemContents;
    public GameObject NoticeItemObject;
    public GameObject UpdateButton;

    private List<GameObject> NoticeItemObjectList;
    private bool isItemSettingFinished;
    private int SelectedItemIndex = -1;

    public GameObject goCheckMark;

    public void Force_Start()
    {
        // The guard keeps items from being instantiated twice. If the notice list was null, the
        // flag stays false, so a later call tries again.
        if (isItemSettingFinished == false)
        {
            SetNoticeItems();
        }
    }

    void SetNoticeItems()
    {
        if (NoticeManager.instance.NoticeItemList == null)
            return;

        NoticeItemObjectList = new List<GameObject>();

        for (int i = 0; i < NoticeManager.instance.NoticeItemList.Count; i++)
        {
            GameObject _obj = Object.Instantiate(NoticeItemObject);

            _obj.transform.parent = ItemContents.transform;
            // Items stack downward from the top. For example, index 2 sits at y = 0 - 1.3 * 2 =
            // -2.6.
            _obj.transform.localPosition = new Vector3(0f, ItemStartPosY - ItemHeight * i, 0f);
            _obj.transform.localScale = new Vector3(1f, 1f, 1f);

            WS_NoticeItem _item = _obj.GetComponent<WS_NoticeItem>();
            _item._WS_NoticePopUp = this;
            _item.Index = i;
            _item.Image = NoticeManager.instance.NoticeItemList[i].Image;
            _item.Description = NoticeManager.instance.NoticeItemList[i].Description;
			_item.LineCount = NoticeManager.instance.NoticeItemList [i].lineCount;

            // Only type 2 notices with a non-empty link get an OutLink; other items keep their
            // prefab default.
            if (NoticeManager.instance.NoticeItemList[i].Type == 2 && NoticeManager.instance.NoticeItemList[i].Link != string.Empty)
            {
                _item.OutLink = NoticeManager.instance.NoticeItemList[i].Link;
            }

            NoticeItemObjectList.Add(_obj);
        }

        InitUpdateButton();
        SetContentLength();
        InitDontShowNoticeToday();
        isItemSettingFinished = true;
		NoticeManager.instance.IsNoticePopupOpened = true;
    }

    void InitUpdateButton()
    {
        UpdateButton.SetActive(NoticeManager.instance.IsUpdateNoticeExisted());
    }

    void SetContentLength()
    {
        if (NoticeItemObjectList.Count > MaxItemCountInScreen)
        {
            // Extra range is counted only for items beyond the three that fit on screen. With 5
            // items: 5.2 + 1.3 * (5 - 3 - 1) = 6.5, or 6.5 + 3.28 = 9.78 while a description is
            // open.
            ItemScroll.GetComponent<tk2dUIScrollableArea>().ContentLength = (SelectedItemIndex == -1)
                                    ? ItemBasicScrollRange + ItemHeight * ((NoticeItemObjectList.Count - MaxItemCountInScreen) - 1)
                                    : ItemBasicScrollRange + ItemHeight * ((NoticeItemObjectList.Count - MaxItemCountInScreen) - 1) + DescriptionBoxHeight;
        }
        else
        {
            // With three or fewer items, nothing scrolls until one is opened. For example, 3 items
            // with one open gives 5.2 + 1.3 * 2 = 7.8.
            ItemScroll.GetComponent<tk2dUIScrollableArea>().ContentLength = (SelectedItemIndex == -1) ? 0f : ItemBasicScrollRange + ItemHeight * (NoticeItemObjectList.Count - 1);
        }
    }

    public void NoticeItemSelected(int Index)
    {
        // There are three cases: open when nothing is open, close when the same item is tapped
        // again, or switch by opening the new item and closing the old one.
        if (SelectedItemIndex == -1)
        {
            NoticeItemObjectList[Index].GetComponent<WS_NoticeItem>().ShowHideDescription(true);
            SelectedItemIndex = Index;
        }
        else if (SelectedItemIndex == Index)
        {
            NoticeItemObjectList[Index].GetComponent<WS_NoticeItem>().ShowHideDescription(false);
            SelectedItemIndex = -1;
        }
        else
        {
            NoticeItemObjectList[Index].GetComponent<WS_NoticeItem>().ShowHideDescription(true);
            NoticeItemObjectList[SelectedItemIndex].GetComponent<WS_NoticeItem>().ShowHideDescription(false);
            SelectedItemIndex = Index;
        }

        // These run after SelectedItemIndex is updated because all three read it. The scroll
        // length, the item layout and the content offset all depend on which item is open.
        SetContentLength();
        RearrangeNoticeItems();
        ScrollItemContents();

		// Dragging is turned off while a description is open and turned back on when the item is
		// collapsed.
		ItemScroll.GetComponent<tk2dUIScrollableArea>().enabled = (SelectedItemIndex == -1)? true : false;
    }

    void RearrangeNoticeItems()
    {
        for (int i = 0; i < NoticeItemObjectList.Count; i++)
        {
            GameObject _item = NoticeItemObjectList[i];

            if (SelectedItemIndex != -1)
            {
                // Items at or above the open one keep their base spot. Those below drop by the
                // description box height. For example, with item 1 open, item 2 moves to -(2.6 +
                // 3.28) = -5.88.
                if (i <= SelectedItemIndex)
                {
                    _item.transform.localPosition = new Vector3(0f, ItemStartPosY - ItemHeight * i, 0f);
                }
                else
                {
                    _item.transform.localPosition = new Vector3(0f, ItemStartPosY - ((ItemHeight * i) + DescriptionBoxHeight), 0f);
                }
            }
            else
            {
                _item.transform.localPosition = new Vector3(0f, ItemStartPosY - ItemHeight * i, 0f);
            }
        }
    }

    void ScrollItemContents()
    {
        if (SelectedItemIndex != -1)
        {
            // Raising the container by index * ItemHeight brings the open item to the top. For
            // example, index 2 moves it to y = 2.6.
            ItemContents.transform.localPosition = new Vector3(0f, SelectedItemIndex * ItemHeight, 0f);
        }
    }

    void ResetNoticeItemsPositon()
    {
        if (SelectedItemIndex != -1)
        {
            // The open item is collapsed before the length and layout are recomputed, so both see
            // the closed state.
            NoticeItemObjectList[SelectedItemIndex].GetComponent<WS_NoticeItem>().ShowHideDescription(false);
            SelectedItemIndex = -1;
            SetContentLength();
            RearrangeNoticeItems();
        }

		// The scroll is rewound to the start and dragging is re-enabled whether or not an item was
		// open.
		ItemScroll.GetComponent<tk2dUIScrollableArea>().Value = 0f;
		ItemScroll.GetComponent<tk2dUIScrollableArea>().enabled = true;
    }

    void OnClickUpdate()
    {
        Core.popupManager.TurnOffAll();

        // The store page is chosen by runtime platform and then by build flavour. On Android, a
        // build type other than the two checked opens nothing. Platforms other than Android and
        // iOS fall back to the Android store page.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.buggle2m");
            }
            else if (BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon)
            {
                Application.OpenURL("amzn://apps/android?p=com.dorteria.buggle2m");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/us/app/buggle2/id1052664288");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.buggle2m");
        }
    }

    void OnCloseWindow()
    {
        ResetNoticeItemsPositon();
        Core.popupManager.TurnOff(this.gameObject);
    }

    void OnCheckBoxClicked()
    {
        // The manager is called on every click, whether the box is being ticked or unticked.
        NoticeManager.instance.SetDontShowNoticeToday();

        if (goCheckMark.activeSelf)
        {
            goCheckMark.SetActive(false);
        }
        else
        {
            goCheckMark.SetActive(true);
            // Closing is delayed only when ticking, so the tick shows briefly before the popup
            // goes away.
            StartCoroutine(WaitToClose());
        }
    }

    IEnumerator WaitToClose()
    {
        yield return new WaitForSeconds(0.15f);
        OnCloseWindow();
    }

    void InitDontShowNoticeToday()
    {
        // The check mark mirrors the state the manager already holds each time the items are
        // built.
        if (NoticeManager.instance.IsDontShowNoticeTodayChecked())
        {
            goCheckMark.SetActive(true);
        }
        else
        {
            goCheckMark.SetActive(false);
        }
    }
}
