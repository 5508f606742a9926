/*
 * Drives a slide-in announcements panel. ShowPopup syncs the update button and the daily-hide
 * checkbox with NoticeManager, builds one list row per notice on the first show only, then tweens
 * the panel in. Close tweens the panel out and collapses any expanded row. Rows call
 * NoticeItemSelected when tapped, and that method keeps at most one row expanded, pushes later
 * rows down by the description box height, resizes the scroll range and scrolls toward the chosen
 * row. The isTween flag is shared by the open and close paths, so neither starts while a slide is
 * running, and a newly checked daily-hide box closes the panel after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class InGameNoticePopUp : MonoBehaviour
{
    public GameObject Switch;

    public GameObject Main;
    public GameObject TitleText;
    public GameObject MessageText;

    public GameObject TitleText_kr;
    public GameObject MessageText_kr;

    public GameObject CheckButton;
    public GameObject CheckIcon;
    public GameObject UpdateButton;
    public GameObject UpdateText;
    public GameObject UpdateText_kr;

    public GameObject ItemScroll;
    public GameObject ItemContents;
    public GameObject NoticeItemObject;

    int ItemScrollRange;

    /// <summary>
    /// Index of the one expanded row, or -1 when every row is collapsed; each layout method
    /// branches on this value.
    /// </summary>
    int SelectedItemIndex = -1;
    List<GameObject> NoticeItemObjectList;

    /// <summary>
    /// Layout constants in the list's local units: rows are 130 apart starting at y 100, and an
    /// expanded row inserts a 328-tall description box below it.
    /// </summary>
    const int ItemHeight = 130;
    const int ItemStartPosY = 100;
    const int ItemBasicScrollRange = 71;

    const int MaxItemCountInScreen = 3;
    const float DescriptionBoxHeight = 328;

    bool isTween = false;
    /// <summary>
    /// Set after the first SetNoticeItems, so later shows reuse the same rows and notices that
    /// arrive later are not added.
    /// </summary>
    bool isItemSettingFinished = false;

    public void ShowPopup()
    {
        // Set before the tween guard, so the flag becomes true even when the call is ignored
        // because a slide is still running.
        NoticeManager.instance.IsNoticePopupOpened = true;

        if (isTween) return;

        if (DorteRia.Global.GlobalVariable.c_gv.bEff_on)
        {
        }

        InitText();
        InitUpdateButton();
        InitDontShowNoticeToday();
        // NoticeManager.instance.NoticeItemList must be filled before the first show, because
        // SetNoticeItems iterates it.
        if (!isItemSettingFinished)
        {
            SetNoticeItems();
        }

        // Re-enables the checkbox collider that WaitToClose turns off when it closes the panel.
        CheckButton.GetComponent<BoxCollider>().enabled = true;

        isTween = true;

        // Starts the panel above the screen at y 900, so the tween below slides it down to y 0
        // over 0.5 s.
        Main.transform.localPosition = new Vector3(0, 900, -30.4f);

        Switch.SetActive(true);

        // A squash at 0.3 s and a restore at 0.4 s, each lasting 0.05 s, run alongside the slide
        // near its end.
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

        // Slides the panel back up to y 900 in 0.3 s; TweenCompClose then resets the list and
        // hides the root.
        HOTween.To(Main.transform, 0.3f,
            new TweenParms()
            .Prop("localPosition", new Vector3(0, 900, -30.4f))
            .Ease(EaseType.EaseInBack)
            .OnComplete(TweenCompClose));
    }

    void TweenCompClose()
    {
        // Collapses the expanded row and scrolls to the top, so the next ShowPopup opens with a
        // plain list.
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
        // Re-enabled here because NoticeItemSelected disables list scrolling while a row is open.
        ItemScroll.GetComponent<tk2dUIScrollableArea>().Value = 0;
        ItemScroll.GetComponent<tk2dUIScrollableArea>().enabled = true;
    }
    void InitText()
    {
        TitleText.SetActive(true);
        MessageText.SetActive(true);
        UpdateText.SetActive(true);

        TitleText_kr.SetActive(false);
        MessageText_kr.SetActive(false);
        UpdateText_kr.SetActive(false);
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
            // Each row sits 130 below the previous one: i = 0 is at y 100 and i = 2 is at y -160.
            NoticeItem.transform.localPosition = new Vector3(0, ItemStartPosY - ItemHeight * i, 0);
            NoticeItem.transform.localScale = new Vector3(1, 1, 1);

            WS_NoticeItem _NoticeItem = NoticeItem.GetComponent<WS_NoticeItem>();

            // Index must be set before Image, because a row whose image hasn't downloaded yet
            // matches later download events by this index.
            _NoticeItem.Index = i;
            _NoticeItem.Image = NoticeManager.instance.NoticeItemList[i].Image;

            // Description goes before LineCount, because the LineCount setter measures the text
            // that the Description setter writes into the text mesh.
            _NoticeItem.Description = NoticeManager.instance.NoticeItemList[i].Description;
            _NoticeItem.LineCount = LinesCountIndexOf(NoticeManager.instance.NoticeItemList[i].Description);

            NoticeItemObjectList.Add(NoticeItem);
        }
        SetContentLength();
        isItemSettingFinished = true;
    }

    void SetContentLength()
    {
        // Scroll range beyond the first screen. For 5 rows it is 71 + 130 × (5 − 3 − 1) = 201, or
        // 201 + 328 = 529 with a row open. For 3 or fewer rows nothing scrolls unless a row is
        // open, and then the range is 71 + 130 × (count − 1), which is 201 for 2 rows.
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
        // Three cases: open a row when none is open, close the open row when it is tapped again,
        // or swap the open row for the tapped one.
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

        // Order matters: ContentLength must be updated before ScrollItemContents divides by it.
        SetContentLength();
        RearrangeNoticeItems();
        ScrollItemContents();
        // The outer list can't be dragged while a description is open.
        ItemScroll.GetComponent<tk2dUIScrollableArea>().enabled = SelectedItemIndex == -1 ? true : false;
    }

    void RearrangeNoticeItems()
    {
        for (int i = 0; i < NoticeItemObjectList.Count; i++)
        {
            GameObject NoticeItem = NoticeItemObjectList[i];
            // Rows up to and including the open one keep their place, and rows after it drop by
            // the description box. With row 1 open, row 2 moves from y -160 to 100 − (260 + 328) =
            // -488.
            if (SelectedItemIndex != -1)
            {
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
        // Sets the scroll position to the open row's offset as a fraction of the content length.
        // With 5 rows and row 2 open this is 260 / 529 ≈ 0.49. ContentLength is nonzero here
        // because a row is open.
        if(SelectedItemIndex!=-1)
        ItemScroll.GetComponent<tk2dUIScrollableArea>().Value = (SelectedItemIndex * ItemHeight) / ItemScroll.GetComponent<tk2dUIScrollableArea>().ContentLength;
    }
    int LinesCountIndexOf(string DescText)
    {
        int Lines = 1;
        int startIndex = 0;
        // Counts the two-character sequence backslash-n in the raw text, not real newlines. Text
        // holding a\nb\nc as literal escapes gives 3, and text with none gives 1.
        while ((startIndex = DescText.IndexOf(@"\n", startIndex)) != -1)
        {
            Lines++;
            // Stepping one character past each match keeps the search from finding the same match
            // again.
            startIndex++;
        }
        return Lines;
    }

    public void CheckButtonClicked()
    {
        // The stored flag and the icon are toggled separately, and the icon flips from its own
        // current state.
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
    /// Only a newly checked box closes the panel; unchecking it leaves the panel open.
    /// </summary>
    IEnumerator WaitToClose()
    {
        if (CheckIcon.activeSelf)
        {
            // Disabled so the box can't be toggled again during the delay before closing;
            // ShowPopup re-enables it.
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
