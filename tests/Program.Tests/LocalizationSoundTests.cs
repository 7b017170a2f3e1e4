// The language of the texts (first start, Settings) and the volumes of the music and the sound effects.
using System.Linq;
using ProgramStart;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class LocalizationSoundTests : Fresh
    {
        /// <summary>SoundManager's two sources: the music (looping) and the sound effects.</summary>
        static AudioSource Music => GameObject.Find("SoundManager").GetComponents<AudioSource>().Single(s => s.loop);
        /// <summary>
        /// The sources are told apart only by their loop flag. Single throws unless SoundManager
        /// has exactly one looping source and one non-looping source.
        /// </summary>
        static AudioSource Effects => GameObject.Find("SoundManager").GetComponents<AudioSource>().Single(s => !s.loop);

        /// <summary>
        /// On a first start with nothing saved, a Japanese system language gives Japanese, and
        /// other languages such as French give English. Once a language is saved (0, English), it
        /// wins even on a Japanese system. The first shortcut text confirms which one is in use.
        /// </summary>
        [Theory]
        [InlineData(SystemLanguage.Japanese, -1, GameManager.languageEnum.Japanese, "出撃")]
        [InlineData(SystemLanguage.French, -1, GameManager.languageEnum.English, "Set Out")]
        [InlineData(SystemLanguage.Japanese, 0, GameManager.languageEnum.English, "Set Out")]
        public void TheFirstStartTakesTheSystemLanguageAndLaterStartsTheSaved(SystemLanguage system, int saved, GameManager.languageEnum language, string setOut)
        {
            // A saved value of -1 means no language is written before Start, which gives the
            // first-start case.
            if (saved >= 0) ES3.Save("language", saved, "Settings.es3");
            Application.systemLanguage = system;
            var game = Start();
            game.ToVillage();
            // The chosen language is written to Settings.es3 as the enum's int value.
            Assert.Equal((int)language, ES3.Load<int>("language", "Settings.es3"));
            Assert.Contains("m_shortCutRightName: " + setOut, game.Run("show"));
        }

        [Fact]
        public void SwitchingTheLanguageInSettingsChangesTheTextsAndIsSaved()
        {
            var game = Start();
            game.Run("click settingsButton/buttonScript.Decide", "wait 200");
            Assert.Contains("Settings(Clone)/SettingLanguage: Language", game.Run("show"));

            // Dropdown entry 1 is Japanese: the label turns into Japanese text, and 1 is saved at
            // once.
            game.Run("set Settings.m_languageDropDown 1", "click Settings.ChangeLanguage", "wait 2");
            Assert.Contains("Settings(Clone)/SettingLanguage: 言語", game.Run("show"));
            Assert.Equal(1, ES3.Load<int>("language", "Settings.es3"));

            // A restart reads the saved 1, so the village shows the Japanese shortcut text.
            game = Start();
            game.ToVillage();
            Assert.Contains("m_shortCutRightName: 出撃", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void MusicAndEffectsPlayAtTheSavedVolumes()
        {
            // Both volumes live in Settings.es3 and are read at Start. The music volume is
            // compared to 3 decimal places.
            ES3.Save("BGMVolume", 0.2f, "Settings.es3");
            ES3.Save("SEVolume", 0.7f, "Settings.es3");
            var game = Start();
            Assert.True(Music.isPlaying);
            Assert.Equal(BGMLabel.kamigaminoyadorubasho_title.ToString(), Music.clip.name);
            Assert.Equal(0.2f, Music.volume, 3);

            game.Run("click Title.PushStart");
            // The start button's push sound is the last one-shot on the effects source, and it
            // plays at the saved effects volume.
            Assert.Equal((SELabel.push.ToString(), 0.7f), (Effects.oneShots.Last().clip.name, Effects.oneShots.Last().volume));
            // 200 frames give the change to the main menu, which brings its own music.
            game.Run("wait 200");
            Assert.Equal(BGMLabel.yowanotsuki_yomichi_mainmenu.ToString(), Music.clip.name);
        }
    }
}
