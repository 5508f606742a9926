/*
 * Andrew, the cannon's character, on "Andrew_Set": one child object per animation ("Default",
 * "Throw", "Bubbles", "Bubbles5", "Success", "Fail", "Finale"), of which SetAnimation shows one.
 * A throw goes back to standing (or to the five-bubbles-left pose) after half a second.
 */
using System.Collections;
using UnityEngine;

public class AndrewAnimation_Manager : MonoBehaviour
{
    Andrew.Andrew_AnimType current = Andrew.Andrew_AnimType.Default;

    public void Force_Start()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        SetAnimation(Andrew.Andrew_AnimType.Default);
    }

    public void Force_End()
    {
        StopAllCoroutines();
    }

    public void SetAnimation(Andrew.Andrew_AnimType type)
    {
        StopAllCoroutines();
        current = type;
        foreach (Andrew.Andrew_AnimType each in System.Enum.GetValues(typeof(Andrew.Andrew_AnimType)))
            transform.Find(each.ToString()).gameObject.SetActive(each == type);
        if (type == Andrew.Andrew_AnimType.Throw)
            StartCoroutine(BackFromThrow());
    }

    IEnumerator BackFromThrow()
    {
        yield return new WaitForSeconds(0.5f);
        GamePlay_ShootManager shootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        SetAnimation(shootManager.Ball_Count + shootManager.Ball_Count_Kathy <= 5 ? Andrew.Andrew_AnimType.Bubbles5 : Andrew.Andrew_AnimType.Default);
    }

    public Andrew.Andrew_AnimType GetCurrentAndrewAnim()
    {
        return current;
    }
}
