/*
 * Holds the notice list received from the server and starts one banner download per notice. Each
 * finished image is reported through the ImageDownloadFinished event with the notice's list index.
 * The class also reads and toggles the stored daily-hide setting and reports whether any update
 * notice exists. Popups and list rows reach it through a singleton that is found or created on
 * first access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BestHTTP;

public class NoticeManager : MonoBehaviour
{
    private static NoticeManager _instance;
    public List<NoticeItem> NoticeItemList;

    /// <summary>
    /// Raised with a list index after that notice's Image has been stored; rows whose image was
    /// still missing subscribe to it.
    /// </summary>
    public Action<int> ImageDownloadFinished;
    public bool IsOpened;
    public bool IsNoticePopupOpened;

    public static NoticeManager instance
    {
        get
        {
            // The first access finds an existing manager in the scene, or creates one parented
            // under a named persistent object.
            if (_instance == null)
            {
                // Search for existing instance.
                _instance = FindObjectOfType<NoticeManager>();
                if (_instance == null)
                {
                    GameObject container = new GameObject("NoticeManager");
                    Transform DD = GameObject.Find("DontDestroy\u0010Set").transform;
                    container.transform.SetParent(DD);
                    _instance = container.AddComponent<NoticeManager>();
                }
            }
            return _instance;
        }
    }

    public void SetNoticeItemList(JSON_GameInfo_NoticeListInfo[] noticeInfoList)
    {
        // A null list is logged, and the previous list, if any, is kept.
        if(noticeInfoList == null)
        {
            Debug.LogError("noticeInfoList == null");
            return;
        }
        // Replaces the whole list. Image starts as null on every notice and is filled in as
        // downloads finish.
        NoticeItemList = new List<NoticeItem>();

        for (int i=0;i<noticeInfoList.Length;i++)
        {
            NoticeItem item = new NoticeItem();
            item.Index = noticeInfoList[i].seq;
            item.Url = noticeInfoList[i].title_img;
            item.Description = noticeInfoList[i].description;
            item.Type = noticeInfoList[i].notice_type;
            item.lineCount = noticeInfoList[i].lines;
            item.Image = null;
            item.Link = noticeInfoList[i].link_url;
            NoticeItemList.Add(item);
        }

        DownloadImages();
    }

    void DownloadImages()
    {
        for (int i = 0; i < NoticeItemList.Count; i++)
        {
            // Tag carries the list index, so the callback can store the texture on the right
            // notice even though responses can arrive in any order.
            new HTTPRequest(new Uri(NoticeItemList[i].Url), ImageDownloaded) { Tag = i }.Send();
        }
    }

    void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        // Only a Finished request with a successful response counts as success; the error, abort
        // and timeout states all set -1.
        int Result = 0;
        switch (req.State)
        {
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    Result = 0;
                }
                else
                {
                    Result = -1;
                    Debug.LogError("Error0");
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debug.LogError("Error1");
                Result = -1;
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogError("Error2");
                Result = -1;
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Error3");
                Result = -1;
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Error4");
                Result = -1;
                break;
        }

        if (Result == 0)
        {
            int index = (int)req.Tag;
            // The texture is stored before the event fires, so a listener that reads
            // NoticeItemList[index].Image finds it.
            NoticeItemList[index].Image = resp.DataAsTexture2D;
            if(ImageDownloadFinished != null)
            {
                ImageDownloadFinished(index);
            }
        }
        else
        {
            Debug.Log("Error Occurs");
        }
    }

    public void SetDontShowNoticeToday()
    {
        // Toggles the stored flag between 0 and 1, and stamps the time only when turning it on.
        if(DorteRia.Data.c_data.GetDontShowNoticeToday() == 0)
        {
            DorteRia.Data.c_data.SetDontShowNoticeToday(1);
            DorteRia.Data.c_data.SetLastNoticeTime(DateTime.Now);
        }
        else
        {
            DorteRia.Data.c_data.SetDontShowNoticeToday(0);
        }
    }

    public bool IsDontShowNoticeTodayChecked()
    {
        bool Result = false;
        
        if(DorteRia.Data.c_data.GetDontShowNoticeToday() == 0)
        {
            Result = false;
        }
        else
        {
            // Counts as checked only when the flag is on and was set today. A flag set on an
            // earlier day reads as unchecked without being cleared.
            if(DorteRia.Data.c_data.GetLastNoticeTime().Date == DateTime.Today.Date)
            {
                Result = true;
            }
            else
            {
                Result = false;
            }
        }

        return Result;
    }

    public bool IsUpdateNoticeExisted()
    {
        // A notice of type 1 counts as an update notice; when no list exists yet the result is
        // false.
        if(NoticeItemList!=null && NoticeItemList.Exists(notice => notice.Type == 1))
        {
            return true;
        }

        return false;
    }
}
