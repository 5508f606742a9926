/*
 * Runs a sliding notice panel. ShowPopup refreshes the update button and the daily-hide checkbox
 * from NoticeManager, creates one row per notice on the first show only, and tweens the panel down
 * into view. Close tweens it back up and then collapses any open row and resets the scroll. Rows
 * report taps to NoticeItemSelected, which keeps at most one description open, shifts the rows
 * below it, resizes the scroll range and scrolls toward the open row. A shared isTween flag blocks
 * opening and closing while a slide is running, and checking the daily-hide box closes the panel
 * after a short pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class WS_NoticePopUp : MonoBehaviour
{
    public GameObject Switch;

    public GameObject Main;
    public GameObject TitleText;
    public GameObject MessageText;

    public GameObject CheckButton;
    public GameObject CheckIcon;
    public GameObject UpdateButton;
    public GameObject UpdateText;

    public GameObject ItemScroll;
    public GameObject ItemContents;
    public GameObject NoticeItemObject;

    int ItemScrollRange;

    /// <summary>
    /// The open row's index, or -1 when none is open; the layout methods all branch on it.
    /// </summary>
    int SelectedItemIndex = -1;
    List<GameObject> NoticeItemObjectList;

    /// <summary>
    /// Rows are spaced 130 apart from y 100, and an open row adds a description box 328 tall
    /// beneath it.
    /// </summary>
    const int ItemHeight = 130;
    const int ItemStartPosY = 100;
    const int ItemBasicScrollRange = 71;

    const int MaxItemCountInScreen = 3;
    const float DescriptionBoxHeight = 328;

    bool isTween = false;
    /// <summary>
    /// Once true, later shows keep the rows built the first time.
    /// </summary>
    bool isItemSettingFinished = false;

    public void ShowPopup()
    {
        // Set even when the call returns at the tween guard below.
        NoticeManager.instance.IsNoticePopupOpened = true;

        if (isTween) return;

        if (DorteRia.Global.GlobalVariable.c_gv.bEff_on)
        {
        }

        InitText();
        InitUpdateButton();
        InitDontShowNoticeToday();
        // Needs NoticeManager.instance.NoticeItemList to be non-null before the first show.
        if (!isItemSettingFinished)
        {
            SetNoticeItems();
        }

        // Undoes the collider disable done by WaitToClose.
        CheckButton.GetComponent<BoxCollider>().enabled = true;

        isTween = true;

        Main.transform.localPosition = new Vector3(0, 900, -30.4f);

        Switch.SetActive(true);

        // A brief squash at 0.3 s and a restore at 0.4 s play while the 0.5 s slide from y 900 to
        // 0 runs.
        HOTween.To(Main.transform, 0.05f, new TweenParms().Prop("localScale", new Vector3(1.05f, 0.95f, 1f)).Ease(EaseType.EaseOutCirc).Delay(.3f));
        HOTween.To(Main.transform, 0.05f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseInCirc).Delay(.4f));

        HOTween.To(Main.transform, .5f,
            new TweenParms()
            .Prop("localPosition", new Vector3(0, 0f, -30.4f))
            .Ease(EaseType.EaseOutBack)
            .OnComplete(TweenComp));
    }

    void TweenComp()
    {
        isTween = false;
    }

    public void Close()
    {
        if (isTween) return;

        if (DorteRia.Global.GlobalVariable.c_gv.bEff_on)
        {
        }

        isTween = true;

        HOTween.To(Main.transform, 0.3f,
            new TweenParms()
            .Prop("localPosition", new Vector3(0, 900, -30.4f))
            .Ease(EaseType.EaseInBack)
            .OnComplete(TweenCompClose));
    }

    void TweenCompClose()
    {
        // Leaves the list collapsed and scrolled to the top for the next show.
        ResetNoticeItemsPositon();
        isTween = false;
        Switch.SetActive(false);
    }


    void ResetNoticeItemsPositon()
    {
        if(SelectedItemIndex!=-1)
        {
            NoticeItemObjectList[SelectedItemIndex].GetComponent<WS_NoticeItem>().ShowHideDescription(false);
            SelectedItemIndex = -1;
            SetContentLength();
            RearrangeNoticeItems();
        }
        ItemScroll.GetComponent<tk2dUIScrollableArea>().Value = 0;
        // Scrolling is turned off while a row is open, so it is restored here.
        ItemScroll.GetComponent<tk2dUIScrollableArea>().enabled = true;
    }
    void InitText()
    {
        TitleText.SetActive(true);
        MessageText.SetActive(true);
        UpdateText.SetActive(true);
    }
    void InitUpdateButton()
    {
        UpdateButton.SetActive(NoticeManager.instance.IsUpdateNoticeExisted());
    }
    void InitDontShowNoticeToday()
    {
        if (NoticeManager.instance.IsDontShowNoticeTodayChecked())
        {
            CheckIcon.SetActive(true);
        }
        else
        {
            CheckIcon.SetActive(false);
        }
    }
    void SetNoticeItems()
    {
        NoticeItemObjectList = new List<GameObject>();
        ItemContents.transform.localPosition = new Vector3(0, 0, 0);

        for (int i = 0; i < NoticeManager.instance.NoticeItemList.Count; i++)
        {
            GameObject NoticeItem = GameObject.Instantiate(NoticeItemObject);
            NoticeItem.transform.SetParent(ItemContents.transform);
            // Row i is placed at 100 − 130 × i, so row 3 is at y -290.
            NoticeItem.transform.localPosition = new Vector3(0, ItemStartPosY - ItemHeight * i, 0);
            NoticeItem.transform.localScale = new Vector3(1, 1, 1);

            WS_NoticeItem _NoticeItem = NoticeItem.GetComponent<WS_NoticeItem>();

            // Set before Image so a row still waiting for its banner can match download events by
            // index.
            _NoticeItem.Index = i;
            _NoticeItem.Image = NoticeManager.instance.NoticeItemList[i].Image;

            // Set before LineCount, whose setter measures the description text already placed in
            // the mesh.
            _NoticeItem.Description = NoticeManager.instance.NoticeItemList[i].Description;
            // The server-supplied count is stored, but the row sizes its scroll area by measuring
            // its text.
            _NoticeItem.LineCount = NoticeManager.instance.NoticeItemList[i].lineCount;

            NoticeItemObjectList.Add(NoticeItem);
        }
        SetContentLength();
        isItemSettingFinished = true;
    }

    void SetContentLength()
    {
        // With 6 rows the range is 71 + 130 × 2 = 331 when collapsed and 659 when a row is open.
        // With 1 row it is 0 when collapsed and 71 when open.
        if (NoticeItemObjectList.Count > MaxItemCountInScreen)
        {
            ItemScroll.GetComponent<tk2dUIScrollableArea>().ContentLength = 
                SelectedItemIndex == -1 ?
                ItemBasicScrollRange + ItemHeight * (NoticeItemObjectList.Count - MaxItemCountInScreen - 1) :
                ItemBasicScrollRange + ItemHeight * (NoticeItemObjectList.Count - MaxItemCountInScreen - 1) + DescriptionBoxHeight;
        }
        else
        {
            ItemScroll.GetComponent<tk2dUIScrollableArea>().ContentLength =
                SelectedItemIndex == -1 ?
                0 :
                ItemBasicScrollRange + ItemHeight * (NoticeItemObjectList.Count - 1);
        }
    }

    public void NoticeItemSelected(int Index)
    {
        // Opens the tapped row, closes it on a second tap, or moves the open state from the old
        // row to the tapped one.
        if(SelectedItemIndex == -1)
        {
            NoticeItemObjectList[Index].GetComponent<WS_NoticeItem>().ShowHideDescription(true);
            SelectedItemIndex = Index;
        }
        else if(SelectedItemIndex == Index)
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

        // ContentLength is refreshed first because ScrollItemContents divides by it.
        SetContentLength();
        RearrangeNoticeItems();
        ScrollItemContents();
        // The list stays locked while a description is open.
        ItemScroll.GetComponent<tk2dUIScrollableArea>().enabled = SelectedItemIndex == -1 ? true : false;
    }

    void RearrangeNoticeItems()
    {
        for (int i = 0; i < NoticeItemObjectList.Count; i++)
        {
            GameObject NoticeItem = NoticeItemObjectList[i];
            if (SelectedItemIndex != -1)
            {
                // Rows after the open one move down by 328; with row 0 open, row 1 goes from y -30
                // to -358.
                if (i <= SelectedItemIndex)
                {
                    NoticeItem.transform.localPosition = new Vector3(0, ItemStartPosY - ItemHeight * i, 0);
                }
                else
                {
                    NoticeItem.transform.localPosition = new Vector3(0, ItemStartPosY - ((ItemHeight * i) + DescriptionBoxHeight), 0);
                }
            }
            else
            {
                NoticeItem.transform.localPosition = new Vector3(0, ItemStartPosY - ItemHeight * i, 0);
            }
        }
    }

    void ScrollItemContents()
    {
        // Scroll fraction equals the open row's offset over the content length; with 6 rows and
        // row 3 open this is 390 / 659 ≈ 0.59.
        if(SelectedItemIndex!=-1)
        ItemScroll.GetComponent<tk2dUIScrollableArea>().Value = (SelectedItemIndex * ItemHeight) / ItemScroll.GetComponent<tk2dUIScrollableArea>().ContentLength;
    }
    int LinesCountIndexOf(string DescText)
    {
        int Lines = 1;
        int startIndex = 0;
        // Matches the literal two-character backslash-n sequence, counting one line plus one per
        // match, so "x" gives 1.
        while ((startIndex = DescText.IndexOf(@"\n", startIndex)) != -1)
        {
            Lines++;
            startIndex++;
        }
        return Lines;
    }

    public void CheckButtonClicked()
    {
        // Toggles the stored setting, then flips the icon from its own current state.
        NoticeManager.instance.SetDontShowNoticeToday();
        if (CheckIcon.activeSelf)
        {
            CheckIcon.SetActive(false);
        }
        else
        {
            CheckIcon.SetActive(true);
        }
        StartCoroutine(WaitToClose());
    }
    /// <summary>
    /// Closing happens only when the box ends up checked; unchecking keeps the panel open.
    /// </summary>
    IEnumerator WaitToClose()
    {
        if (CheckIcon.activeSelf)
        {
            // Blocks further taps on the box until the next ShowPopup.
            CheckButton.GetComponent<BoxCollider>().enabled = false;
        }
        yield return new WaitForSeconds(0.05f);
        if (CheckIcon.activeSelf)
        {
            Close();
        }
    }

    public void UpdateButtonClicked()
    {
        Debug.LogError("업데이트 버튼 코드 작성");
    }
}
