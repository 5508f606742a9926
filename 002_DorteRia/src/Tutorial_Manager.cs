/*
 * A level's tutorial, the pooled "Tutorial_Set". Each tutorial level (3, 5, 6, 8, 12, 22, 26)
 * shows its child "Tutorial_<level>" with the dark background (level 8 once its first fly is out) once, until Preference_Manager
 * remembers it as seen; play goes on under it, and the action it teaches closes it through the
 * shoot, item, effect or destroy manager that holds it in its tutorial_Manager field. A level with
 * no tutorial left to see starts play at once.
 */
using UnityEngine;

public class Tutorial_Manager : MonoBehaviour
{
    public bool isTutorialViewing;
    public int gameLevel;
    public GameObject Black_BG;
    public GameObject tutorial_26;
    public GameObject tutorial_26_step1;
    public GameObject tutorial_26_step2;
    public Transform Tutorial_Touch_22_1st;
    public Transform Tutorial_Touch_22_2st;
    public Transform Tutorial_Touch_26;

    static readonly int[] TutorialLevels = { 3, 5, 6, 8, 12, 22, 26 };

    public void Force_Start()
    {
        gameLevel = GamePlayDatas.currentPlayLevel;
        HideAll();
        GamePlay_ShootManager shootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        if (System.Array.IndexOf(TutorialLevels, gameLevel) < 0 || Preference_Manager.GetTutorialView(gameLevel))
        {
            isTutorialViewing = false;
            shootManager.SetFirstBuggleFriendsAnimation();
            return;
        }

        isTutorialViewing = true;
        shootManager.tutorial_Manager = this;
        GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().tutorial_Manager = this;
        GamePlay_DestroyBubble destroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        destroyBubble.tutorial_Manager = this;
        destroyBubble.isFirstFlyTutorial = gameLevel == 8;
        // Level 8's tutorial waits for its first fly (Tutorial_After8_View).
        Black_BG.SetActive(gameLevel != 8);
        transform.Find("Tutorial_" + gameLevel).gameObject.SetActive(gameLevel != 8);
        if (gameLevel == 26)
        {
            tutorial_26.SetActive(true);
            tutorial_26_step1.SetActive(true);
        }
        SetTutorialTouchPoint(gameLevel);
    }

    void HideAll()
    {
        Black_BG.SetActive(false);
        foreach (int level in TutorialLevels)
            transform.Find("Tutorial_" + level).gameObject.SetActive(false);
        tutorial_26.SetActive(false);
        tutorial_26_step1.SetActive(false);
        tutorial_26_step2.SetActive(false);
        Tutorial_Touch_22_2st.gameObject.SetActive(false);
        SetTutorialTouchPointOff();
    }

    /// <summary>A tutorial the game marks seen itself (level 5's first tap) closes too.</summary>
    void Update()
    {
        if (isTutorialViewing && Preference_Manager.GetTutorialView(gameLevel))
            Click_OK_BT();
    }

    /// <summary>The pointing hand of the items' tutorials (22: the honey dipper, 26: the fireball).</summary>
    public void SetTutorialTouchPoint(int level)
    {
        Tutorial_Touch_22_1st.gameObject.SetActive(level == 22);
        Tutorial_Touch_26.gameObject.SetActive(level == 26);
    }

    /// <summary>The first step's hand goes; a later step's (22's second) is the caller's to show.</summary>
    public void SetTutorialTouchPointOff()
    {
        Tutorial_Touch_22_1st.gameObject.SetActive(false);
        Tutorial_Touch_26.gameObject.SetActive(false);
    }

    /// <summary>The taught action is done: the tutorial closes and is not shown again.</summary>
    public void Click_OK_BT()
    {
        Preference_Manager.SetTutorialView(gameLevel, 1);
        isTutorialViewing = false;
        HideAll();
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_TUTORIAL)
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
    }

    public void Popup_Close_Tutorial6() { Click_OK_BT(); }

    public void Popup_Close_Tutorial8() { Click_OK_BT(); }

    public void Popup_Close_Tutorial22() { Click_OK_BT(); }

    public void Popup_Close_Tutorial26() { Click_OK_BT(); }

    /// <summary>Level 8's second step, after the first fly is let out: the hint to shoot it.</summary>
    public void Tutorial_After8_View()
    {
        Black_BG.SetActive(true);
        transform.Find("Tutorial_8").gameObject.SetActive(true);
    }
}
