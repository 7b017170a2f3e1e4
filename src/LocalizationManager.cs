using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the texts of the chosen language, read from a JSON text asset under Resources
/// ("localizedText_en" or "localizedText_ja"), and hands them out by key.
/// One instance is expected, named "LocalizationManager".
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    private static LocalizationManager m_I;
    public static LocalizationManager I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("LocalizationManager").GetComponent<LocalizationManager>();
            }
            return m_I;
        }
    }

    private Dictionary<string, string> m_localizedText;//キーと表示する文章
    private bool m_isReady;//読み込み済みか否か

    private void Awake()
    {
        if (!m_I) m_I = this;
    }

    /// <summary>
    /// Reads Resources/_assetName (a JSON text asset) and replaces the texts in use.
    /// GetIsReady is false while it reads and true once the texts can be asked for.
    /// </summary>
    public void LoadLocalizedText(string _assetName)
    {
        m_isReady = false;

        Dictionary<string, string> localizedText = new Dictionary<string, string>();
        TextAsset textAsset = Resources.Load<TextAsset>(_assetName);
        LocalizationData data = JsonUtility.FromJson<LocalizationData>(textAsset.text);
        for (int i = 0; i < data.items.Length; i++)
        {
            localizedText[data.items[i].key] = data.items[i].value;
        }
        m_localizedText = localizedText;

        m_isReady = true;
    }

    public bool GetIsReady()
    {
        return m_isReady;
    }

    /// <summary>
    /// The text for _key in the loaded language. A key that has no text (or a call before any
    /// text is loaded) gives the key itself, so the screen shows what is missing.
    /// </summary>
    public string GetLocalizedString(string _key)
    {
        string value;
        if (m_localizedText != null && _key != null && m_localizedText.TryGetValue(_key, out value))
        {
            return value;
        }
        return _key;
    }
}

/// <summary>
/// The form of a localizedText_xx.json file: {"items":[{"key":"...","value":"..."}, ...]}
/// </summary>
[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}
