/*
 * Scrolls the 3D world map with one-finger drags and keeps the 2D UI in step. Each frame
 * CheckTouch_Update turns finger 0's touch phases into Begin, Move and End calls. Move shifts
 * camera3DRoot's local y through MoveCamera3D's clamp, and End hands the last drag delta to
 * extraForceY, which AddExtraForce_Update applies as decaying momentum.
 * CheckCurrentViewStage_Update maps the height to a stage index for worldMapSetter. A shared time
 * value from 0 to 1 slides buttons aside and fades clouds while dragging, and reverses once no
 * finger is down. Force_Start must run first to find camera2D and worldMapSetter and subscribe the
 * handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Camera3DScroller : MonoBehaviour {

    public GameObject camera3DRoot;


    private float firstTouchPosY;

    private float srcY = 0;
    private float dstY = 0;
    private float beforeCalcY = 0;
    /// <summary>
    /// Latest single-finger drag delta; End copies it into extraForceY as release momentum and then
    /// zeroes it.
    /// </summary>
    private float calcY = 0;

    private bool isFirstClick;

    /// <summary>
    /// Lower clamp for camera3DRoot's local y; it also shifts the upper clamp in MoveCamera3D, and
    /// TiltCamera3D recomputes it from the camera angle.
    /// </summary>
    private float bottomheightOfCamera3D = -5;
    private float BottomPos;
    private float TopPos;

    /// <summary>
    /// Momentum added to camera3DRoot's y each frame after release; a new touch zeroes it.
    /// </summary>
    private float extraForceY;

    private delegate void listener(int id, float x, float y, float dx, float dy);

    private event listener EventBegin0;
    private event listener EventBegin1;
    private event listener EventBegin2;
    private event listener EventBegin3;
    private event listener EventBegin4;

    private event listener EventMove0;
    private event listener EventMove1;
    private event listener EventMove2;
    private event listener EventMove3;
    private event listener EventMove4;

    private event listener EventEnd0;
    private event listener EventEnd1;
    private event listener EventEnd2;
    private event listener EventEnd3;
    private event listener EventEnd4;

    public Camera camera2D;
    /* API */
    public WorldMapSetter worldMapSetter;

    private float currentCamera3DposY;
    private float prevCamera3DposY;

    private bool needBeginPointReset = false;
    private Vector2[] src = new Vector2[5];
    /// <summary>
    /// Which finger ids are currently down; Move stops scrolling while both 0 and 1 are down.
    /// </summary>
    private bool[] isTouched = new bool[5];

    private Vector2 newTouchPos;

    /* camera3D hack solution */
    public GameObject camera3D;
    private bool isFirstTouch;
    private GameObject heroPictureRoot;
    private GameObject heroPicture;

    public GameObject topbar;
    public GameObject messageBtn;
    public GameObject inviteBtn;
    public GameObject buggleFriendsBtn;
    public GameObject starterPackBtn;
    public GameObject crossPromotionBtn;
    public GameObject optionRoot;
    public GameObject defaultEventButton;
    public GameObject tokenExchangeButton;

    /// <summary>
    /// Set once a finger moves and cleared when no touches remain; it picks whether time climbs
    /// toward the aside layout or falls back.
    /// </summary>
    private bool needAside = false;
    private int adjustmentTopHeight = 11; // topbar, message btn, invite btn, buggle friends btn 설정을 위한 상수

    //damping
    private float time;
    /// <summary>
    /// time changes by deltaTime times speed, so at 3 a full slide between layouts takes about a
    /// third of a second.
    /// </summary>
    private float speed = 3f;

    private float beginX;
    private float beginY;

    /// <summary>
    /// The null checks keep repeated calls from subscribing the same handler twice, because each
    /// event already has a listener by then.
    /// </summary>
    public void Force_Start()
    {
        heroPictureRoot = GameObject.Find("HeroPicture_Root");

        camera2D = GameObject.Find("MainCamera2d").GetComponent<Camera>();

        worldMapSetter = GameObject.Find("WorldMapSetter").GetComponent<WorldMapSetter>();

        if (EventBegin0 == null)
        {
            EventBegin0 += Begin;
        }
        if (EventMove0 == null) EventMove0 += Move;
        if (EventEnd0 == null) EventEnd0 += End;
        extraForceY = 0;
    }

    void Begin(int id, float x, float y, float dx, float dy)
    {
        // A fresh touch cancels leftover momentum so the map stops gliding.
        extraForceY = 0;
    }

    void Move(int id, float x, float y, float dx, float dy)
    {
        // With fingers 0 and 1 both down the map does not scroll, but MoveCamera3D(0) still runs
        // its clamp and coming-soon checks; calcY keeps its last single-finger value.
        if (isTouched[0] && isTouched[1])
        {
            MoveCamera3D(0f);
        }
        else
        {
            // dy is the previous y minus the current y, so dragging from y 300 to 290 gives 10 and
            // raises the root's local y by 10.
            calcY = dy;
            MoveCamera3D(dy);
        }
    }

    void End(int id, float x, float y, float dx, float dy)
    {
        // Stationary frames do not call Move, so a finger held still before lifting still releases
        // its last Moved delta as momentum.
        extraForceY = calcY;
        calcY = 0f;
    }

    void Update()
    {
        

            CheckTouch_Update();
        

        CheckCurrentViewStage_Update();
        AddExtraForce_Update();


        SetAsideUI_Update();
        SetBackUI_Update();

    }
    //touchs ended and smooth slow down.
    void AddExtraForce_Update()
    {
        // Momentum below 0.01 in either direction is snapped to zero, which ends the glide.
        if (extraForceY < 0.01f && extraForceY > -0.01f)
        {
            extraForceY = 0;
            return;
        }
        MoveCamera3D(extraForceY);
        // Each frame scales momentum by 1 - 0.5 * deltaTime. At 60 fps that is about 0.9917 per
        // frame, so a value of 1 falls to roughly 0.6 after one second; the move itself is not
        // scaled by deltaTime.
        extraForceY = extraForceY - extraForceY * 0.5f * Time.deltaTime;

    }

    void CheckCurrentViewStage_Update()
    {
        if (worldMapSetter == null)
        {
            return;
        }

        currentCamera3DposY = camera3DRoot.transform.localPosition.y;
        

        /* if change the position of camera , load stage again */
        if (currentCamera3DposY != prevCamera3DposY)
        {
            int value = 0;
            // The stage index comes from the height: y 0 gives (int)(5 / 5.12) + 1 = 1, and y 10
            // gives (int)(15 / 5.12) + 1 = 3. The cast truncates toward zero, so any y above
            // -10.12 still gives 1.
            value = ((int)((currentCamera3DposY + 5) / 5.12f)) + 1;

            // 5.12 data

            if (worldMapSetter.currentViewStage != value)
            {
                worldMapSetter.currentViewStage = value;

                worldMapSetter.LoadStage();
            }

            prevCamera3DposY = currentCamera3DposY;
        }

    }
    //baseon "CheckTouch_Update"
    void SetAsideUI_Update()
    {
        if (needAside)
        {
            time += Time.deltaTime * speed;
            if (time >= 1)
            {
                time = 1;
            }

            LerpLogicForSetAsideAndBack();
        }
    }

    void SetBackUI_Update()
    {
        if (!needAside)
        {
            time -= Time.deltaTime * speed;

            if (time <= 0)
            {
                time = 0;
            }
            LerpLogicForSetAsideAndBack();
        }
    }

    /// <summary>
    /// Places each anchored button by lerping between its normal offset at time 0 and its aside
    /// offset at time 1; at time 0.5 the top bar sits at (0, 35) and the message button at (0,
    /// -180).
    /// </summary>
    void LerpLogicForSetAsideAndBack()
    {

        //from 0 to 70
        Vector2 topbarResult = Vector2.Lerp(new Vector2(0, 0), new Vector2(0, 70), time);
        topbar.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = topbarResult;

        //messagebtn
        Vector2 messagebtnResult = Vector2.Lerp(new Vector2(80f, -180f), new Vector2(-80f, -180f), time);
        messageBtn.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = messagebtnResult;


        //invitebtn
        Vector2 invitebtnResult= Vector2.Lerp(new Vector2(80, -320), new Vector2(-80, -320), time);
        inviteBtn.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = invitebtnResult;



        //friendsbtn
        Vector2 friendsbtnResult = Vector2.Lerp(new Vector2(73f, -464), new Vector2(-73f, -464), time);
        buggleFriendsBtn.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = friendsbtnResult;



        Vector2 starterPackBtnBegin =  new Vector2(-65f, 75f);
        Vector2 starterPackBtnEnd = new Vector2(65f, -75f);
        Vector2 starterPackResult_ = Vector2.Lerp( starterPackBtnBegin, starterPackBtnEnd ,time);
        starterPackBtn.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = starterPackResult_;

        Vector2 crossPromotionBtnBegin = new Vector2(-65f, -180f);
        Vector2 crossPromotionBtnEnd = new Vector2(65f, -180f);
        Vector2 crossPromotionResult_ = Vector2.Lerp(crossPromotionBtnBegin, crossPromotionBtnEnd, time);
        crossPromotionBtn.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = crossPromotionResult_;

        //optionbutton
        Vector2 optionbuttonResult = Vector2.Lerp(new Vector2(-15,-15), new Vector2(-200, -200), time);
        optionRoot.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = optionbuttonResult;



        //tokenExchangeButton            new Vector2(-70f, -310f)
        Vector2 tokenExchangeButtonResult = Vector2.Lerp(new Vector2(-70f, -310f), new Vector2(70f, -310f), time);
        tokenExchangeButton.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = tokenExchangeButtonResult;

        //defaultEventButton
        Vector2 defaultEventButtonResult = Vector2.Lerp(new Vector2(-70, -450), new Vector2(70, -450), time);
        defaultEventButton.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = defaultEventButtonResult;

        //cloud is most downward layer.
        if (worldMapSetter != null && worldMapSetter.stageList != null && worldMapSetter.stageList.Count > 0)
        {
            foreach (KeyValuePair<int, Stage_X> stage in worldMapSetter.stageList)
            {
                // Clouds fade from alpha 0.6 at time 0 to 0 at time 1, so they are at 0.3 half
                // way; each stage's cloudArr needs at least three slots.
                Color resultColor = Color.Lerp(new Color(1f, 1f, 1f, 0.6f), new Color(1f, 1f, 1f, 0f), time);

                if (stage.Value.cloudArr[0] != null)
                {
                    stage.Value.cloudArr[0].gameObject.GetComponent<tk2dSprite>().color = resultColor;
                }
                if (stage.Value.cloudArr[1] != null)
                {
                    stage.Value.cloudArr[1].gameObject.GetComponent<tk2dSprite>().color = resultColor;
                }
                if (stage.Value.cloudArr[2] != null)
                {
                    stage.Value.cloudArr[2].gameObject.GetComponent<tk2dSprite>().color = resultColor;
                }
            }
        }

    }

    //touch pivot addjust
    void CheckTouch_Update()
    {
        int touchCount = Input.touchCount;
        if (touchCount == 0)
        {
            needAside = false;
            return;
        }

        // touch

        Ray mouseRay = camera2D.ScreenPointToRay(Input.mousePosition);

        // 마우스 선을 시각적으로 표시하기 위한 길이의 선을 그림
        Debug.DrawRay(mouseRay.origin, mouseRay.direction * 1000, Color.yellow);


        ///hero와 터치시 touch x

        
        RaycastHit hit;
        // One hit test is made per frame through the mouse position. If it hits any collider, each
        // touch that is not ending is skipped, so a drag over a hit object does not scroll. Ended
        // and Canceled touches still pass, so isTouched is cleared and End fires.
        bool isHit = Physics.Raycast(mouseRay.origin, mouseRay.direction * 1000, out hit);

        for (int i = 0; i < touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            int id = touch.fingerId;
            // Finger ids outside 0 to 4 would overrun src and isTouched, so they are ignored.
            if (id < 0 || id >= src.Length)
            {
                continue;
            }
            if (isHit && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                //하드캐릭터를 Hit했다면
                continue;
            }
            Vector2 pos = GameUtilsForWorldMap.GetTk2DTouchPos(touch);

            if (touch.phase == TouchPhase.Began)
            {//i = id
                src[id] = pos; //touch started.
                isTouched[id] = true;
            }

            float x = 0f, y = 0f, dx = 0f, dy = 0f;

            x = pos.x;
            y = pos.y;

            if (touch.phase == TouchPhase.Began)
            {
                dx = dy = 0.0f;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                needAside = true;
                dx = src[id].x - pos.x;
                dy = src[id].y - pos.y;

                src[id].x = x;
                src[id].y = y;

            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                isTouched[id] = false;

                 dx = dy = 0.0f;
            }

            if (touch.phase == TouchPhase.Began)
            {
                switch (id)
                {
                    case 0:
                        if (EventBegin0 != null) EventBegin0(id, x, y, dx, dy);
                        break;
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                switch (id)
                {
                    case 0:
                        if (EventMove0 != null) EventMove0(id, x, y, dx, dy);
                        break;
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                switch (id)
                {
                    case 0:
                        if (EventEnd0 != null) EventEnd0(id, x, y, dx, dy);
                        break;
                }
            }
        }

    }

    //setting angle of camera.
    void TiltCamera3D(float deltaAngle)
    {
        // The new pitch is the current x euler angle plus the change, clamped to 335..355. Unity
        // reports these angles in 0..360, so a pitch just past 0, such as 2, is pulled to 335. The
        // bottom clamp then runs from -5.5 at 335 to -3.1 at 355.
        deltaAngle = camera3D.transform.localRotation.eulerAngles.x + deltaAngle;


        if (StaticSet.IS_LOG_WORLDMAP == true)
            Debug.Log("TiltCamera3D / " + deltaAngle);

        if (deltaAngle >= 355f)
        {
            deltaAngle = 355f;
        }
        if (deltaAngle <= 335f)
        {
            deltaAngle = 335f;
        }

        //get the surface of camera.
        bottomheightOfCamera3D = -5.5f + (deltaAngle - 335) * 0.12f;


        Quaternion dstAngle;

        dstAngle = new Quaternion();
        dstAngle.eulerAngles = new Vector3(deltaAngle, camera3D.transform.localRotation.eulerAngles.y, camera3D.transform.localRotation.eulerAngles.z);

        camera3D.transform.localRotation = dstAngle;
    }

    /// <summary>
    /// Turns the Img_Object child of each object in every active stage to the camera's x angle
    /// while keeping the object's own y and z angles; each object needs that child.
    /// </summary>
    public void TiltCurrentViewObjects()
    {
        if (worldMapSetter != null)
        {
            foreach (KeyValuePair<int, Stage_X> stage in worldMapSetter.stageList)
            {
                if (stage.Value.gameObject.activeInHierarchy == true)
                {
                    Dictionary<int, Object_X> dic = stage.Value.objectList;

                    if (dic.Count > 0)
                    {
                        foreach (KeyValuePair<int, Object_X> object_X in dic)
                        {
                            Quaternion dstAngle;

                            dstAngle = new Quaternion();
                            dstAngle.eulerAngles = new Vector3(camera3D.transform.localRotation.eulerAngles.x, object_X.Value.transform.localRotation.eulerAngles.y, object_X.Value.transform.localRotation.eulerAngles.z);

                            object_X.Value.transform.FindChild("Img_Object").transform.localRotation = dstAngle;
                        }
                    }
                }
            }
        }
    }

    //key point
    void ZoomCamera3D(float calcZ)
    {

        if (StaticSet.IS_LOG_WORLDMAP == true)
            Debug.Log("ZoomCamera3D / " + calcZ);

        calcZ = camera3D.transform.localPosition.z + calcZ;
        // x and y are taken from camera3DRoot's local position, so only z accumulates on camera3D
        // itself.
        camera3D.transform.localPosition = new Vector3(camera3DRoot.transform.localPosition.x, camera3DRoot.transform.localPosition.y, calcZ);
    }

    /// <summary>
    /// The parameter shadows the calcY field, so clamping here leaves the value that End reads
    /// untouched.
    /// </summary>
    void MoveCamera3D(float calcY)
    {
        calcY = camera3DRoot.transform.localPosition.y + calcY;
        if (calcY < bottomheightOfCamera3D)
        {
            calcY = bottomheightOfCamera3D;
        }
       else if (calcY > StaticSet.MAX_STAGE * 5.1f + bottomheightOfCamera3D - 2)
       {
           calcY = StaticSet.MAX_STAGE * 5.1f + bottomheightOfCamera3D - 2;

           // The upper limit is MAX_STAGE * 5.1 + bottom - 2; with MAX_STAGE 10 and bottom -5 it
           // would be 44. Reaching it opens the coming-soon popup once, guarded by
           // isCommingsoonActive.
           if (Core.popupManager.isCommingsoonActive == false)
           {
               Core.popupManager.isCommingsoonActive = true;
               Core.popupManager.TurnOffAll();
               Core.popupManager.TurnOn(PopupManager.PopupType.CommingSoon);
           }

       }
       else if (calcY < StaticSet.MAX_STAGE * 5.1f + bottomheightOfCamera3D - 2 - 1)
       {
           // The popup closes only below limit - 1 (43 in that example), so small bounces between
           // 43 and 44 do not toggle it.
           if (Core.popupManager.isCommingsoonActive == true)
           {
               Core.popupManager.isCommingsoonActive = false;
               Core.popupManager.TurnOff(PopupManager.PopupType.CommingSoon);
           }

       }


        camera3DRoot.transform.localPosition = new Vector3(camera3DRoot.transform.localPosition.x, calcY, camera3DRoot.transform.localPosition.z);
    }

    public void TeleportCamera3DOverLevelBallNum(int num)
    {
        // Stage and ball come from the ball number: num 23 gives stage 3 and ball index 3.
        int currentStage = num / 10 + 1;

        Vector3 target = Vector3.zero;
        if (worldMapSetter.stageList.Count > 0)
        {
            foreach (KeyValuePair<int, Stage_X> stageKVP in worldMapSetter.stageList)
            {
                if (stageKVP.Key == currentStage)
                {
                    target = stageKVP.Value.levelBalls[num % 10].transform.position;
                }
            }
        }


        // The root is placed 1.6 world units below the ball; if the stage is not in stageList,
        // target stays zero and the root goes to world y -1.6 before clamping.
        camera3DRoot.transform.position = new Vector3(camera3DRoot.transform.position.x, target.y - 1.6f, camera3DRoot.transform.position.z);


        // Same bounds as MoveCamera3D, but reaching the top here does not open the coming-soon
        // popup.
        float calcY = camera3DRoot.transform.localPosition.y;
        if (calcY < bottomheightOfCamera3D)
        {
            calcY = bottomheightOfCamera3D;
        }
        else if (calcY > StaticSet.MAX_STAGE * 5.1f + bottomheightOfCamera3D - 2)
        {
            calcY = StaticSet.MAX_STAGE * 5.1f + bottomheightOfCamera3D - 2;

        }
        camera3DRoot.transform.localPosition = new Vector3(camera3DRoot.transform.localPosition.x, calcY, camera3DRoot.transform.localPosition.z);

    }


    private void OnApplicationFocus( bool focusStatus ) {
        if( focusStatus ) {

            // All fingers are marked up on regaining focus, so touches whose end went unseen do
            // not leave 0 and 1 down and block scrolling.
            for (int i = 0; i < isTouched.Length; i++)
            {
                isTouched[i] = false;
            }
        }
    }
}
