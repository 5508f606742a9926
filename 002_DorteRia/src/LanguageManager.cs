/*
 * Loads one language's UI strings from a key/value XML text asset under Resources into a
 * dictionary and serves them through a static lookup. The scene object sets itself as the static
 * instance and creates the dictionary in Awake, so GetXmlText works only after that Awake has run.
 * SetLanguage clears the dictionary, reloads it from the XML, then fires the static event so
 * listeners can refresh their text.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class XmlTextDictionary
{
    private readonly IDictionary<string, string> _dictionary = new Dictionary<string, string>();

    public string this[string key]
    {
        get
        {
            if (_dictionary.ContainsKey(key))
            {
                return _dictionary[key];
            }
            // A missing key yields an empty string rather than throwing.
            return string.Empty;
        }
        set
        {
            // Uses Add, so assigning to a key that already exists throws instead of overwriting.
            _dictionary.Add(key, value);
        }
    }

    public bool TryGetValue(string sKey, out string ret) {
        return _dictionary.TryGetValue(sKey, out ret);
    }

    public bool ContainsKey(string sKey)
    {
        return _dictionary.ContainsKey(sKey);
    }

    public ICollection<string> Keys
    {
        get
        {
            return _dictionary.Keys;
        }
    }

    public void Clear()
    {
        _dictionary.Clear();
    }
}

public class LanguageManager : MonoBehaviour
{
    public delegate void TextLanguageDelegate();
    public static event TextLanguageDelegate textLanguageDelegate;

    public XmlTextDictionary uiTextDictionary;

    private static LanguageManager instance;

    public static string GetXmlText(string sKey)
    {
        string ret = string.Empty;
        // On a miss TryGetValue sets ret to null, so this returns null, unlike the indexer's empty
        // string.
        if (!Instance.uiTextDictionary.TryGetValue(sKey, out ret))
        {
            return ret;
        }

        return ret;
    }

    public static LanguageManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        instance = this;
        uiTextDictionary = new XmlTextDictionary();
    }

    public void SetLanguage(string targetLanguage)
    {
        // Clearing first is needed because the indexer adds, and it would throw on keys the
        // previous language already loaded.
        uiTextDictionary.Clear();

        LoadTextFromXmlFile(targetLanguage);

        if (textLanguageDelegate != null)
        {
            textLanguageDelegate();
        }
    }


    public void LoadTextFromXmlFile(string targetLanguage)
    {
        string langfilePath = string.Empty;
        TextAsset langFile;
        if (!string.IsNullOrEmpty(targetLanguage))
        {
            langfilePath = string.Format("Localization/{0}", targetLanguage);
            langFile = Resources.Load<TextAsset>(langfilePath);
        }
        else
        {
            Debug.LogErrorFormat("targetLanguage is null");
            return;
        }

        Debug.Log(langfilePath);

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(langFile.text);

        // Keys and values pair by position: the i-th key node goes with the i-th value node.
        XmlNodeList keyNodeList = xmlDoc.SelectNodes("Texts/UITextData/key");
        XmlNodeList valueNodeList = xmlDoc.SelectNodes("Texts/UITextData/value");

        // A count mismatch is only logged, and loading continues.
        if (keyNodeList.Count != valueNodeList.Count)
        {
            Debug.LogError(string.Format("Not Pair, keyCount : {0}, valueCount : {1}", keyNodeList.Count, valueNodeList.Count));
        }

        {
            UITextData uiTextData;

            for (int i = 0; i < keyNodeList.Count; ++i)
            {
                uiTextData.key = keyNodeList[i].InnerText;
                uiTextData.value = valueNodeList[i].InnerText;

                // A key repeated in the file throws here.
                uiTextDictionary[uiTextData.key] = uiTextData.value;
            }
        }
    }
}
