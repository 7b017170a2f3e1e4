/*
 * Picks the localized text asset at startup from the saved language setting, falling back to the
 * system language when none is set. It then waits until LocalizationManager reports it is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace _Project.Scripts
{
    /// <summary>
    /// The negative execution order runs this Start before scripts with the default order 0.
    /// </summary>
    [DefaultExecutionOrder(-1)]
    public class LocalizationManagerStarter : MonoBehaviour
    {
        private IEnumerator Start()
        {
            var systemLanguage = Application.systemLanguage;

            var assetName = GameManager.I.language switch
            {
                GameManager.languageEnum.English => "localizedText_en",
                GameManager.languageEnum.Japanese => "localizedText_ja",
                GameManager.languageEnum.Null => systemLanguage switch
                {
                    SystemLanguage.Japanese => "localizedText_ja",
                    _ => "localizedText_en"
                },
                _ => "localizedText_en"
            };

            // When no language was saved, the choice is written back to GameManager and stored as
            // an int under "language" in Settings.es3, so later launches skip this branch.
            if (GameManager.I.language == GameManager.languageEnum.Null)
            {
                if (systemLanguage == SystemLanguage.Japanese)
                {
                    assetName = "localizedText_ja";
                    Resources.Load<Font>("Fonts/mplus-1c-light");

                    GameManager.I.language = GameManager.languageEnum.Japanese;
                }
                else
                {
                    assetName = "localizedText_en";
                    Resources.Load<Font>("Fonts/mplus-1c-light");

                    GameManager.I.language = GameManager.languageEnum.English;
                }

                ES3.Save<int>("language", (int)GameManager.I.language, "Settings.es3");
            }

            LocalizationManager.I.LoadLocalizedText(assetName);
            // Start is a coroutine, so it yields one frame at a time until loading finishes.
            while (!LocalizationManager.I.GetIsReady())
            {
                yield return null;
            }
        }


    }
}
