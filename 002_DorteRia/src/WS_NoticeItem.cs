/*
 * Shows one notice row. Each property setter immediately pushes its value into the row's visuals,
 * so assigning Image, Description, LineCount and OutLink renders the banner, the trimmed
 * description text, the description scroll range and the link button. A row whose banner hasn't
 * downloaded yet listens to NoticeManager's download event and fills itself in when its index
 * comes back. A short tap forwards the row's index to the popup, which then calls
 * ShowHideDescription to open or close the description.
 */
using UnityEngine;

public class WS_NoticeItem : MonoBehaviour
{
    public GameObject ImageContainer;
    public GameObject DescriptionContainer;
    public GameObject DescriptionText;
    public GameObject DescriptionScrollableArea;
    public GameObject DescriptionContents;

    Texture2D Image_;

    int Index_ = -1;

    string Description_ = string.Empty;
    int LineCount_ = 0;

    public Popup_Notice _WS_NoticePopUp;

    /// <summary>
    /// True while subscribed to the manager's download event, so OnDestroy knows to unsubscribe.
    /// </summary>
    bool IsEventAttatched = false;

    /// <summary>
    /// Pointer positions at press and release, used to tell a tap from a drag.
    /// </summary>
    Vector3 StartPosition;
    Vector3 EndPosition;

    public GameObject OutLinkButton;
    bool IsOutLinkExisted = false;
    string OutLink_ = string.Empty;

    public int Index
    {
        get
        {
            return Index_;
        }
        set
        {
            Index_ = value;
        }
    }

    public Texture2D Image
    {
        get
        {
            return Image_;
        }
        set
        {
            Image_ = value;
            SetImage();
        }
    }

    public string Description
    {
        get
        {
            return Description_;
        }
        set
        {
            Description_ = value;
            SetDescription();
        }
    }
    public int LineCount
    {
        get
        {
            return LineCount_;
        }
        set
        {
            LineCount_ = value;
            // The assigned value is only stored. The scroll range comes from measuring the text
            // already in the text mesh, so Description must be set first.
            SetContentsLength();
        }
    }

    public string OutLink
    {
        get
        {
            return OutLink_;
        }
        set
        {
            OutLink_ = value;
            // Must be set after LineCount, because SetContentsLength overwrites the scroll range
            // that SetOutLink extends.
            SetOutLink();
        }
    }

    void SetImage()
    {
        if (Image != null)
        {
            Rect rec = new Rect(0, 0, Image.width, Image.height);
            ImageContainer.GetComponent<SpriteRenderer>().sprite = Sprite.Create(Image, rec, new Vector2(0.5f, 0.5f), 100);
        }
        else
        {
            // A missing image defers rendering until the matching download finishes.
            NoticeManager.instance.ImageDownloadFinished += new System.Action<int>(OnImageDownloadFinished);
            IsEventAttatched = true;
        }
    }

    void OnImageDownloadFinished(int i)
    {
        // Ignores events for other rows; the Image setter then renders the sprite. Removing a new
        // delegate instance works because C# matches delegates by target and method.
        if(Index == i && Image == null)
        {
            Image = NoticeManager.instance.NoticeItemList[i].Image;
            NoticeManager.instance.ImageDownloadFinished -= new System.Action<int>(OnImageDownloadFinished);
            IsEventAttatched = false;
        }
    }

    void SetDescription()
    {
        DescriptionText.SetActive(true);
        int FindIndex = Description.LastIndexOf("Buggle 2 Team");
        Debug.LogFormat("find idx : {0}->{1}", Description.Length, FindIndex);
        // Turns literal backslash-n pairs into real newlines.
        string DescriptionString = Description.Replace(@"\n", "\n");
        // When the signature appears after the start, everything after its last occurrence is cut
        // off. Its position is looked up again in the converted text because each replaced pair
        // shortens the string by one, so a raw index of 10 with two pairs before it becomes 8.
        if (FindIndex > 0)
        {
            FindIndex = DescriptionString.LastIndexOf("Buggle 2 Team");
            int RemoveCount = DescriptionString.Length - FindIndex - "Buggle 2 Team".Length;
            DescriptionString = DescriptionString.Remove(FindIndex + "Buggle 2 Team".Length, RemoveCount);
        }
        DescriptionText.GetComponent<tk2dTextMesh>().text = DescriptionString;
    }
    void SetContentsLength()
    {
        tk2dTextMesh textComp = DescriptionText.GetComponent<tk2dTextMesh>();
        string textContext = DescriptionText.GetComponent<tk2dTextMesh>().text;
        Bounds Temp = textComp.GetEstimatedMeshBoundsForString(textContext);
        // Estimated text height plus a margin of 0.5.
        DescriptionScrollableArea.GetComponent<tk2dUIScrollableArea>().ContentLength = Temp.size.y + 0.5f;
    }
    public void SelectNoticeItem()
    {
        _WS_NoticePopUp.NoticeItemSelected(Index);
    }
    public void ShowHideDescription(bool IsSelected)
    {
        // Resets the description's scroll content and scrollbar thumb to the top, so a reopened
        // description starts at its first line.
        DescriptionContents.transform.localPosition = new Vector3(DescriptionContents.transform.localPosition.x, 0, DescriptionContents.transform.localPosition.z);
        Transform ScrollBar = DescriptionScrollableArea.GetComponent<tk2dUIScrollableArea>().scrollBar.thumbTransform;
        ScrollBar.localPosition = new Vector3(ScrollBar.localPosition.x, 0, ScrollBar.localPosition.z);
        DescriptionContainer.SetActive(IsSelected);
    }

    void OnDestroy()
    {
        // Unsubscribes so the manager doesn't call into a destroyed row.
        if(IsEventAttatched)
        {
            NoticeManager.instance.ImageDownloadFinished -= new System.Action<int>(OnImageDownloadFinished);
        }
    }

    void OnDown()
    {
        StartPosition = Input.mousePosition;
    }
    void OnRelease()
    {
        EndPosition = Input.mousePosition;
        // A release within 10 pixels vertically of the press counts as a tap. Going from y 300 to
        // 305 selects the row, while 300 to 320 is left as a list drag.
        float distance = 10;
        float distanceY = Mathf.Abs(StartPosition.y - EndPosition.y);
        if (distanceY < distance)
        {
            SelectNoticeItem();
        }
    }

    void SetOutLink()
    {
        if (!string.IsNullOrEmpty(OutLink))
        {
            IsOutLinkExisted = true;
            // Adds one unit to the scroll range and places the button at the bottom of the
            // content, 0.5 above its end.
            DescriptionScrollableArea.GetComponent<tk2dUIScrollableArea>().ContentLength++;
            OutLinkButton.SetActive(true);
            OutLinkButton.transform.localPosition = new Vector3(2.5f, -DescriptionScrollableArea.GetComponent<tk2dUIScrollableArea>().ContentLength + 0.5f, -2f);
        }
        else
        {
            OutLinkButton.SetActive(false);
        }
    }

    void OutLinkButtonClicked()
    {
        // Opens a link only when a non-empty one was set.
        if (IsOutLinkExisted)
        {
            Debug.Log(OutLink);
            Application.OpenURL(OutLink);
        }
    }
}
