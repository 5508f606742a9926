/*
 * The world map's pet tutorial. Step 1 points at the pets button once the player may try a pet for
 * free; step 2, when the pets popup first opens, points at the free button of the first pet and
 * holds the popup's paging still (GameStartDatas.isPetTutorialShowing) until TurnOff, which the
 * free-trial reply calls.
 */
using UnityEngine;

public class TutorialManagerForWorldMap : MonoBehaviour
{
    public GameObject tutorialPet_1;
    public GameObject tutorialPet_2;

    public void TurnOn_TutorialPet_1()
    {
        tutorialPet_1.SetActive(true);
        tutorialPet_2.SetActive(false);
    }

    public void TurnOn_TutorialPet_2()
    {
        tutorialPet_1.SetActive(false);
        tutorialPet_2.SetActive(true);
        GameStartDatas.isPetTutorialShowing = true;
    }

    public void TurnOff()
    {
        tutorialPet_1.SetActive(false);
        tutorialPet_2.SetActive(false);
        GameStartDatas.isPetTutorialShowing = false;
    }
}
