/*
 * Sets up the world map's buttons in one pass by calling Force_Start on each named UI object. It
 * then shows or hides the friends and starter pack buttons from the saved stage progress in
 * USER_INFO.gid and the stored pack check flag.
 */
using UnityEngine;
using DorteRia.LocalData;

public class BtnsSetter : MonoBehaviour {

    public GameObject friendsBtn;
    public GameObject starterPackBtn;
    public GameObject crossPromotionBtn;

    public void Force_Start()
    {
        // Each object is looked up by name, so this must run once they exist in the scene; a
        // missing one throws on GetComponent.
        GameObject.Find("Option_Root").GetComponent<Option_Root>().Force_Start();
        GameObject.Find("TopBar_Root").GetComponent<TopBar_Root>().Force_Start();
        GameObject.Find("Btn_Message").GetComponent<Btn_Message>().Force_Start();
        GameObject.Find("Btn_Invite").GetComponent<Btn_Invite>().Force_Start();

        if (StaticSet.IS_LOG_WORLDMAP == true) Debug.Log("BtnsSetter / Force_Start");

        //buggle friends
        friendsBtn.GetComponent<Btn_Friends>().Force_Start();
        starterPackBtn.GetComponent<Btn_StarterPack>().Force_Start();
        crossPromotionBtn.GetComponent<Btn_CrossPromotion>().Force_Start();

        USER_INFO user = LocalDataManager.Load_USER_INFO();
        // The friends button appears from gid 15 upward, so a gid of 14 hides it.
        if (user.gid >= 15)
        {
            friendsBtn.SetActive(true);
        }
        else
        {
            friendsBtn.SetActive(false);
        }


        string str_USER_PACK_CHK = LocalDataManager.Load_USER_PACK_CHK();
        if (user.gid >= 21 && str_USER_PACK_CHK == "0") //스테이지 20클리어 이고 우편 미확인이면 시작팩 아이콘 활성화
        {
            starterPackBtn.SetActive(true);
        }
        else
        {
            starterPackBtn.SetActive(false);
        }


        GameObject.Find("Btn_Option").GetComponent<Btn_Option>().Force_Start();
        // The cheat panel is optional and is only initialised when it is found.
        if (GameObject.Find("Cheat_Root") != null) {
            GameObject.Find("Cheat_Root").GetComponent<Cheat_Root>().Force_Start();
        }
    }

}
