/*
 * Drives a horizontally paged strip whose pages are 3 units wide. Each frame, touches are read and
 * finger 0's drag moves the content object sideways. On release, the last drag step carries on as
 * momentum that decays and then settles the content on a multiple of 3. CheckTouch_Update turns
 * raw touches into Begin, Move and End calls through private events that Force_Start must
 * subscribe first. AddExtraForce_Update applies momentum every frame through MoveContent, which
 * also clamps the position.
 */
using UnityEngine;

public class PopupBuggleFriendsTest : MonoBehaviour
{




    public GameObject content;
    /// <summary>
    /// Number of 3-unit pages; with rightLimitLine at its default of 0 and 10 pages, MoveContent
    /// keeps x between -27 and 0.
    /// </summary>
    int contentCount = 10;//one page(150%)
    float firstTouchPosX;
    /// <summary>
    /// Last known position per finger id; the length of 5 bounds which finger ids are tracked, and
    /// CheckTouch_Update skips higher ids.
    /// </summary>
    Vector2[] src = new Vector2[5];
    bool[] isTouched = new bool[5];

    float srcX;//first posX for content
    float dstX;//last posX for content
    float beforeCalcX; //beforex posX for content
    float calcX;//change posX for content
    bool isFirstClick; //check first click

    private float BottomPos;
    private float TopPos;
    /// <summary>
    /// Momentum applied each frame; positive values move the content toward lower x because
    /// MoveContent subtracts its argument.
    /// </summary>
    private float extraForceX;
    public Camera camera2D;

    private float rightLimitLine;        
    
    /// <summary>
    /// Must run before touches do anything, since Update dispatches only to subscribed events; the
    /// null checks keep repeated calls from subscribing the handlers twice.
    /// </summary>
    public void Force_Start()
    {
        camera2D = GameObject.Find("MainCamera2d").GetComponent<Camera>();

        if (EventBegin0 == null) { EventBegin0 += Begin; }
        if (EventMove0 == null) { EventMove0 += Move; }
        if (EventEnd0 == null) { EventEnd0 += End; }
    }

    void OnClickCancel()
    {
        AudioPlay_Manager.Btn_Click();
        if (StaticSet.IS_LOG_POPUP) { Debug.Log("PopupBuggleFriendsTest / OnClickCancel"); }

        Core.popupManager.TurnOff(PopupManager.PopupType.BuggleFriends_Test);
    }

    #region touch event

    #region touchEvent
    private delegate void listener(int id, float x, float y, float dx, float dy);
    private event listener EventBegin0;
    private event listener EventMove0;
    private event listener EventEnd0;

    private void Begin(int id, float x, float y, float dx, float dy)
    {
        extraForceX = 0;        
    }
    private void Move(int id, float x, float y, float dx, float dy)
    {        
        // With fingers 0 and 1 both down, the content is held still instead of following the drag.
        if (isTouched[0]&&isTouched[1])
        {
            int sourceID = 0;
            if (id == 0)
            {
                sourceID = 1;                
            }
            if (id == 1)
            {
                sourceID = 0;                
            }
            Vector2 src = new Vector2(x, y);
            Vector2 dest = new Vector2(x + dx, y + dy);
            float srcDistance = Vector2.Distance(src, this.src[sourceID]);
            float destDistance = Vector2.Distance(dest, this.src[sourceID]);
            float distanceDiff = srcDistance - destDistance;

            MoveContent(0);            
        }
        else
        {
            calcX = dx;
            MoveContent(dx);
        }
    }


    private void End(int id, float x, float y, float dx, float dy)
    {
        extraForceX = calcX;
        calcX = 0;
    }

    #endregion

    void Update(){
		CheckTouch_Update();
        AddExtraForce_Update();
	}
    void CheckTouch_Update()
    {
        int numtouches = Input.touchCount;
        if (numtouches == 0)
        {
            return;
        }

        for (int i = 0; i < numtouches; i++)
        {
            Touch touch = Input.GetTouch(i);
            int fingerId = touch.fingerId;
            if (fingerId >= src.Length)
            {
                continue;
            }
            Vector2 tPos = GameUtilsForWorldMap.GetTk2DTouchPos(touch);
            if (touch.phase == TouchPhase.Began)
            {
                src[fingerId] = tPos;
                isTouched[fingerId] = true;
            }

            float posx = 0;
            float posy = 0;
            float forcex = 0;
            float forcey = 0;
            posx = tPos.x;
            posy = tPos.y;

            if (touch.phase == TouchPhase.Began)
            {
                forcex = forcey = 0;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                //calc drag.
                forcex = src[fingerId].x - tPos.x;
                forcey = src[fingerId].y - tPos.y;
                // Storing the current position makes the next Moved phase yield only that frame's
                // delta; for example, going from x 1.0 to 0.8 gives a force of 0.2.
                src[fingerId].x = posx;
                src[fingerId].y = posy;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // Canceled touches clear the flag here but are not dispatched to End below, so
                // momentum is not set for them.
                isTouched[fingerId] = false;
                forcex = forcey = 0;
            }
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    switch (fingerId)
                    {
                        case 0:
                            if (EventBegin0 != null) { EventBegin0(fingerId, posx, posy, forcex, forcey); }
                            break;
                    }
                    break;

                case TouchPhase.Moved:
                    switch (fingerId)
                    {
                        case 0:
                            if (EventMove0 != null) { EventMove0(fingerId, posx, posy, forcex, forcey); }
                            break;
                    }
                    break;

                case TouchPhase.Ended:
                    switch (fingerId)
                    {
                        case 0:
                            if (EventEnd0 != null) { EventEnd0(fingerId, posx, posy, forcex, forcey); }
                            break;
                    }
                    break;
            }
        }
    }

    void AddExtraForce_Update()
    {
        // Decays momentum by a fraction of 2·deltaTime per frame; at 60 fps, 0.5 becomes about
        // 0.483.
        extraForceX = extraForceX - (extraForceX *2 * Time.deltaTime);
        Debug.Log("extraForceX / " + extraForceX + " / content.transform.localPosition.x % 3 / " +(content.transform.localPosition.x % 3));
        // Magnitudes between 0.01 and 0.05 are raised to 0.05, so slow momentum keeps a minimum
        // speed instead of creeping.
        if (extraForceX > -0.05f && extraForceX < -0.01f)
        {
            extraForceX = -0.05f;
        }
        else if (extraForceX < 0.05f && extraForceX > 0.01f)
        {
            extraForceX = 0.05f;
        }
        else if (Mathf.Abs(content.transform.localPosition.x % 3)< 0.1f || Mathf.Abs(content.transform.localPosition.x % 3) > 2.9f)
        {
            extraForceX = 0;
        }
        else
        {
            bool isMove = false;
            int idx = Input.touchCount;
            if (idx == 0)
            {
                isMove = false;
            }
            else
            {
                isMove = true;
            }
            // With no finger down, a fixed push moves negative x toward the nearer page edge: at
            // -4 the remainder is -1, so -0.05 moves it toward -3; at -5 the remainder is -2, so
            // 0.05 moves it toward -6.
            if (!isMove)
            {
                if (Mathf.Abs(content.transform.localPosition.x % 3) > 1.5f)
                {
                    extraForceX = 0.05f;
                }
                else
                {
                    extraForceX = -0.05f; //extraForceX 힘을  더해준다.
                }
            }
        }
        MoveContent(extraForceX);
    }
    void MoveContent(float calcX)
    {
        // Momentum is cancelled when this step crosses a page edge, judged by truncated division
        // by 3; for example, moving from -2.9 by 0.2 to -3.1 changes the quotient from 0 to -1.
        // The step itself still applies.
        if ((int)(content.transform.localPosition.x/3) != (int)((content.transform.localPosition.x-calcX)/3))
        {
            extraForceX = 0;
        }
            calcX = content.transform.localPosition.x - calcX;
        // The new x is clamped to the page range, so a move past either end stops at the limit.
        if (calcX > rightLimitLine)
        {
            calcX = rightLimitLine;
        }
        else if (calcX < rightLimitLine - ((contentCount-1) * 3.0f))
        {
            calcX = rightLimitLine  - ((contentCount-1) *3.0f);
        }
        content.transform.localPosition = new Vector3(calcX, content.transform.localPosition.y, content.transform.localPosition.z);
    }
    
    #endregion

}
