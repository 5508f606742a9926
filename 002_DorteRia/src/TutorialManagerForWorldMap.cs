using UnityEngine;

public class TutorialManagerForWorldMap : MonoBehaviour
{
    public void TurnOn_TutorialPet_1() { throw new System.NotImplementedException("[4 world map]"); }

    public void TurnOn_TutorialPet_2() { throw new System.NotImplementedException("[4 world map]"); }

    public void TurnOff() { throw new System.NotImplementedException("[4 world map]"); }
}
