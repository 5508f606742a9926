/*
 * Turns pointer input into the cannon's aim and firing. Update calls SeeArrow only in the ready
 * state. SeeArrow notes whether a press began above or below Touch_Middle, keeps aiming while the
 * drag stays in that half, and fires on release through the shoot manager. Shoot_AimReady turns
 * the pointer position into a clamped rotation that ShootStartPos_Transform copies. A press, drag
 * or release whose ray hits any collider removes the guide line instead. After_Hammer runs a
 * delayed cleanup after the hammer item, then rechecks floating bubbles and game clear.
 */
using UnityEngine;
using System.Collections;

public class GamePlay_Canon_Top : MonoBehaviour
{
    /// <summary>
    /// Falls back to this object's transform in Awake; its rotation is the aim that
    /// ShootStartPos_Transform copies.
    /// </summary>
    public Transform    mTransform;
    public Transform    ShootStartPos_Transform;
    /// <summary>
    /// Aim limits in local Z degrees: L_Aim caps the tilt in the 0–180 half, R_Aim is the lowest
    /// angle allowed in the 180–360 half; Force_Start restores 60 and 300.
    /// </summary>
    public float        L_Aim = 60;
    public float        R_Aim = 300;

    public GamePlay_ShootManager      gamePlay_ShootManager;
    public Camera       tk2d_Camera;
    public Animator     Shoot_Anim;

    Vector3             mousePosition;
    Vector3             diff;
    float               rotZ;
    float               distancePoint;
    /// <summary>
    /// These two flags record which half the current press began in.
    /// </summary>
    bool                isTopTouch      = false;
    bool                isBottomTouch   = false;
    /// <summary>
    /// True while a drag is in its valid half; a release fires only when it is true.
    /// </summary>
    public bool         isAim           = false;
    /// <summary>
    /// 0 aims toward the pointer (press above Touch_Middle), 1 aims away from it (press below).
    /// </summary>
    int                 touchMode       = 0;
    
    void Awake()
    {
        // Unassigned references are looked up by object name; if the named object is absent,
        // GameObject.Find returns null and the GetComponent call throws.
        if (mTransform == null)
            mTransform = gameObject.transform;

        if (gamePlay_ShootManager == null)
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();

        if (tk2d_Camera == null)
            tk2d_Camera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        
    }

    void Start()
    {
    }

    void Update()
    {
        // Input is read only while ready, with regular or Kathy balls remaining and no pet
        // animation playing.
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_READY && gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 0 && gamePlay_ShootManager.isPetAnim == false)
        {
            if (GamePlayDatas.isOscarTutorial == true)
                return;

            SeeArrow();
        }
    }

    //슈팅침 회전
    public void Shoot_AimInit()
    {
        mTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }
    public void Force_Start()
    {
        mTransform.rotation = Quaternion.Euler(0f, 0f, 0f);

        L_Aim = 60f;
        R_Aim = 300f;
    }

    public void SeeArrow()
    {
        // A stink bug or a moving insect freezes aiming; SetStinkBug_Aim sets a random angle
        // instead.
        if (gamePlay_ShootManager.gamePlay_DestroyBubble.isStinkBug == true)
        {
            return;
        }

        if (GamePlayDatas.isInsectBug_Moving == true)
        {
            return;
        }

        // On the press frame GetMouseButton is also true, so the hold block below runs in the same
        // frame and aims again.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = tk2d_Camera.ScreenPointToRay(Input.mousePosition);

            // In game 5, while its tutorial is unseen, a press only records it as viewed and skips
            // the collider test, so aiming starts even over a collider.
            if (int.Parse(GamePlayDatas.JSONGameRootData.game.gid) == 5 && Preference_Manager.GetTutorialView(5) == false)
            {
                Preference_Manager.SetTutorialView(5, 1);
            }
            else
            {
                RaycastHit hit;
                // A collider hit by the ray from the tk2d camera cancels aiming and removes the
                // guide line.
                if (Physics.Raycast(ray.origin, ray.direction * 200, out hit))
                {
                    gamePlay_ShootManager.isDrawAimLine = false;
                    gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                    return;
                }
            }

           

            gamePlay_ShootManager.isDrawAimLine = true;
            gamePlay_ShootManager.gamePlay_AimLine.isFirstMakeDot = true;

            // The half is chosen in Camera.main world units, though rays use tk2d_Camera; a y
            // exactly at Touch_Middle counts as bottom here.
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y > GamePlayDatas.Touch_Middle)
            {
                isTopTouch      = true;
                isBottomTouch   = false;

                isAim       = true;
                touchMode   = 0;

            }
            else
            {
                isTopTouch      = false;
                isBottomTouch   = true;

                isAim       = true;
                touchMode   = 1;
            }
            Shoot_AimReady();
        }

        if (Input.GetMouseButton(0))
        {
            Ray ray = tk2d_Camera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray.origin, ray.direction * 200, out hit))
            {
                gamePlay_ShootManager.isDrawAimLine = false;
                gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                return;
            }

            // Dragging into the other half, or exactly onto Touch_Middle, falls to the else
            // branch: the line is removed and isAim cleared, so releasing there does not fire.
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y > GamePlayDatas.Touch_Middle && isTopTouch == true)
            {
                if (gamePlay_ShootManager.isDrawAimLine == false)
                {
                    gamePlay_ShootManager.gamePlay_AimLine.isFirstMakeDot = true;
                    gamePlay_ShootManager.isDrawAimLine = true;
                }

                isAim       = true;
                touchMode   = 0;
                Shoot_AimReady();
            }
            else if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < GamePlayDatas.Touch_Middle && isBottomTouch == true)
            {
                if (gamePlay_ShootManager.isDrawAimLine == false)
                {
                    gamePlay_ShootManager.gamePlay_AimLine.isFirstMakeDot = true;
                    gamePlay_ShootManager.isDrawAimLine = true;
                }

                isAim       = true;
                touchMode   = 1;
                Shoot_AimReady();
            }
            else
            {
                if (gamePlay_ShootManager.isDrawAimLine == true)
                {
                    gamePlay_ShootManager.isDrawAimLine = false;
                    gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                }
                isAim = false;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = tk2d_Camera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            // Releasing over a collider drops the shot and leaves isAim as it was.
            if (Physics.Raycast(ray.origin, ray.direction * 200, out hit))
            {
                gamePlay_ShootManager.isDrawAimLine = false;
                gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                return;
            }


            if (isAim == true)
            {

                if (gamePlay_ShootManager.isDrawAimLine == true)
                {
                    gamePlay_ShootManager.isDrawAimLine = false;
                    gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                }

                // Fires only with an active ready bubble that is not yet shot, so a second release
                // cannot shoot it twice.
                if (gamePlay_ShootManager.mReadyBubble != null && gamePlay_ShootManager.mReadyBubble.isShoot == false && gamePlay_ShootManager.mReadyBubble.gameObject.activeSelf == true)
                {
                    gamePlay_ShootManager.Shoot_Bubble();
                }
            }
            else
            {
                if (gamePlay_ShootManager.isDrawAimLine == true)
                {
                    gamePlay_ShootManager.isDrawAimLine = false;
                    gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                }
            }

        }
    }

    public void After_Hammer()
    {
        // Started by name so that StopCoroutine("HammerDelay") can refer to it.
        StartCoroutine("HammerDelay");
    }

    IEnumerator HammerDelay()
    {
        yield return new WaitForSeconds(.5f);
        // When ChangeFloatingBubbles returns false, the clear check runs, and Check_GameClear runs
        // only when no floating collections are pending.
        if (gamePlay_ShootManager.gamePlay_DestroyBubble.ChangeFloatingBubbles() == false)
        {
            gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.Before_ClearCheck();
            if (gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count <= 0)
            {
                gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.Check_GameClear();
            }
        }

        // Hammer flags and the global destroy flag are cleared whether or not a clear check ran.
        gamePlay_ShootManager.gamePlay_DestroyBubble.isHammer = false;
        gamePlay_ShootManager.gamePlay_DestroyBubble.mBubbleSetter.SetBubblePositionTop();
        GamePlay_DestroyBubble.IS_DESTROY = false;
        gamePlay_ShootManager.gamePlay_ItemManager.isUsingHammer = false;

        // Only a game still in the hammer state goes back to ready; a state that changed during
        // the delay is left as is.
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_HAMMER)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
            }

            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
            }

            Ray ray = tk2d_Camera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            // Same collider test as SeeArrow, so a pointer resting on a control leaves no guide
            // line.
            if (Physics.Raycast(ray.origin, ray.direction * 200, out hit))
            {
                gamePlay_ShootManager.isDrawAimLine = false;
                gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
                StopCoroutine("HammerDelay");
            }

            if (gamePlay_ShootManager.isDrawAimLine == true)
            {
                gamePlay_ShootManager.isDrawAimLine = false;
                gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
            }
        }
    }

    public void SetStinkBug_Aim()
    {
        int  leftRandom     = 0;
        int  rightRandom    = 0;

        // Int Random.Range excludes its maximum: left is 1–60, right is 300–358, and Range(1, 3)
        // picks either side with equal chance.
        leftRandom = UnityEngine.Random.Range(1, 61);
        rightRandom = UnityEngine.Random.Range(300, 359);

        if (UnityEngine.Random.Range(1, 3) == 1) {
            mTransform.localEulerAngles = new Vector3(0f, 0f, leftRandom);
            ShootStartPos_Transform.localEulerAngles = mTransform.localEulerAngles;
        }else
        {
            mTransform.localEulerAngles = new Vector3(0f, 0f, rightRandom);
            ShootStartPos_Transform.localEulerAngles = mTransform.localEulerAngles;
        }
    }

    public void Shoot_AimReady()
    {
        if (isAim == true && Camera.main != null)
        {
            if (touchMode == 0)
            {
                // Mode 0 takes the angle of the cannon-to-pointer vector minus 90, so straight up
                // is 0. A pointer directly left gives atan2 180 and Z 90, which the clamp below
                // cuts to L_Aim 60.
                diff = Camera.main.ScreenToWorldPoint(Input.mousePosition) - mTransform.position;
                diff.Normalize();
                rotZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                mTransform.rotation = Quaternion.Euler(0f, 0f, rotZ - 90);

                // localEulerAngles reads back in 0–360, so right-hand tilts appear above 180. A
                // pointer directly right gives -90, read as 270 and raised to R_Aim 300.
                if (mTransform.localEulerAngles.z > L_Aim && mTransform.localEulerAngles.z < 180)
                {
                    mTransform.localEulerAngles = new Vector3(0f, 0f, L_Aim);
                }
                else if (mTransform.localEulerAngles.z >= 180 && mTransform.localEulerAngles.z < R_Aim)
                {
                    mTransform.localEulerAngles = new Vector3(0f, 0f, R_Aim);
                }

                ShootStartPos_Transform.localEulerAngles = mTransform.localEulerAngles;

                if (gamePlay_ShootManager.mReadyBubble != null)
                {
                    // Reset after each rotation so the waiting bubble keeps zero world rotation.
                    gamePlay_ShootManager.mReadyBubble.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                }

            }
            else {
                diff = Camera.main.ScreenToWorldPoint(Input.mousePosition) - mTransform.position;
                diff.Normalize();

                // Mode 1 sets Z to 90 plus the pointer angle, 180 degrees from mode 0, so the
                // cannon points away from the pointer. A pointer straight below gives atan2 -90,
                // rotZ 90 and Z 0, straight up; below-right at -45 gives Z 45, up-left.
                rotZ = Mathf.Atan2(diff.y, diff.x) * -Mathf.Rad2Deg;
                mTransform.rotation = Quaternion.Euler(0f, 0f, (180 - rotZ) - 90);

                if (mTransform.localEulerAngles.z > L_Aim && mTransform.localEulerAngles.z < 180)
                {
                    mTransform.localEulerAngles = new Vector3(0f, 0f, L_Aim);
                }
                else if (mTransform.localEulerAngles.z >= 180 && mTransform.localEulerAngles.z < R_Aim)
                {
                    mTransform.localEulerAngles = new Vector3(0f, 0f, R_Aim);
                }
                
                ShootStartPos_Transform.localEulerAngles = mTransform.localEulerAngles;
               
                if (gamePlay_ShootManager.mReadyBubble != null)
                {
                    gamePlay_ShootManager.mReadyBubble.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                }
            }
        }
        
        
    }
}
