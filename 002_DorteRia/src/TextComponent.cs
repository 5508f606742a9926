/*
 * Holds a serialized text key that TextKey can read and set, and logs an error from Awake when the
 * key is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextComponent : MonoBehaviour
{
    [SerializeField] string sTextKey;

    public string TextKey
    {
        get
        {
            return sTextKey;
        }

        set
        {
            sTextKey = value;
        }
    }

    void Awake()
    {
        if (string.IsNullOrEmpty(sTextKey))
        {
            Debug.LogError(sTextKey, gameObject);
            return;
        }
    }

    public void SetText()
    {

    }
}
