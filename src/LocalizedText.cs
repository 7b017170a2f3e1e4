using UnityEngine;
using TMPro;

/// <summary>
/// Put on a text label whose words come from LocalizationManager. key names the entry;
/// UpdateText writes it again after the language changes (Settings.LoadFile).
/// </summary>
public class LocalizedText : MonoBehaviour
{
    public string key;//LocalizationManagerのキー

    private void Start()
    {
        UpdateText();
    }

    /// <summary>
    /// Sets the label to the text of key in the language loaded now.
    /// </summary>
    public void UpdateText()
    {
        GetComponent<TextMeshProUGUI>().text = LocalizationManager.I.GetLocalizedString(key);
    }
}
