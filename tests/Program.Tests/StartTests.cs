/*
 * Tests that the title screen boots, saves its first-start settings, and handles its start,
 * tutorial, quit and sound-volume buttons, plus joystick movement into the village and stage
 * select. Each test drives a Game returned by Start() or by ProgramStart.Game.Start("pad") through
 * Run with scripted commands ("click", "set", "wait", "joystick button", axis values and "show").
 * It then checks the shown text, GameManager and Title state, and ES3 values. Values a test
 * depends on are saved with ES3.Save before the game starts, so they are loaded at boot. Most
 * tests end by asserting that PlayerLoop.Exceptions stayed empty.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Program.Tests
{
    public class StartTests : Fresh
    {
        /// <summary>
        /// Reads the name of the EventSystem's current selection, so it throws when nothing is
        /// selected; where no selection is expected, the test checks currentSelectedGameObject for
        /// null directly.
        /// </summary>
        static string Selected => EventSystem.current.currentSelectedGameObject.name;

        [Fact]
        public void BootShowsTheTitleScreen()
        {
            var game = Start();
            var shown = game.Run("show");
            Assert.Contains("screen: Title", shown);
            Assert.Contains("m_SEvolumeText: 50/100", shown);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void LoadSettingsSavesTheFirstStartAndFallsBackToMouseWithoutController()
        {
            // first start with a controller: the largest scale that fits 1920x1080, controller input
            ProgramStart.Game.Start("pad");
            // The -1 default makes a missing ScreenScale key fail the check instead of matching by
            // chance.
            Assert.Equal(4, ES3.Load<int>("ScreenScale", "Settings.es3", -1));
            Assert.False(GameManager.ISMOUSEINPUT);
            // later start without it: back to mouse input, and that is saved
            ES3.Save("ScreenScale", 3, "Settings.es3");
            // Start() without "pad" boots with no controller connected.
            Start();
            Assert.True(GameManager.ISMOUSEINPUT);
            Assert.True(ES3.Load<bool>("isMouseInput", "Settings.es3", false));
            Assert.Equal(3, GameManager.I.ScreenResolutionScale);
        }

        [Fact]
        public void PushStartGoesIntoTheVillage()
        {
            var game = Start();
            game.ToVillage();
            Assert.Equal(GameManager.ScreenEnum.MainMenu, GameManager.I.screenState);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void PushStartWithASavedFloorAsksFirstAndPushNoCloses()
        {
            // Saved without a file name, so it goes to ES3's default file rather than
            // Settings.es3; a saved floor makes PushStart open the confirmation instead of leaving
            // the title.
            ES3.Save("floorNum", 3);
            var game = Start();
            game.Run("click Title.PushStart", "wait 60");
            Assert.True(Title.I.m_confumeWindow.activeSelf);
            Assert.Equal(GameManager.ScreenEnum.Title, GameManager.I.screenState);
            game.Run("click Title.PushNo", "wait 1");
            Assert.False(Title.I.m_confumeWindow.activeSelf);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TutorialButtonStartsTheTutorialsFirstFloor()
        {
            var game = Start();
            game.Run("click tutorialButton/buttonScript.Decide", "wait 300");
            Assert.Equal(GameManager.ScreenEnum.TutorialMaingame, GameManager.I.screenState);
            Assert.True(Maingame.I.isTutorial);
            Assert.Equal(0, Maingame.I.floorNum);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void PushEndQuitsAndEndsTheInput()
        {
            var game = Start();
            var output = new StringWriter();
            // After PushEnd the game quits, so the "show" that follows writes nothing and the
            // output stays empty.
            game.Run(new StringReader("click Title.PushEnd\nshow\n"), output);
            Assert.True(game.Quit);
            Assert.Equal("", output.ToString());
        }

        [Fact]
        public void SEVolumeSliderChangesAndShowsTheVolume()
        {
            var game = Start();
            // The shown text is the slider value times 100: 0.8 gives 80/100.
            var shown = game.Run("set Title.m_SEvolumeSlider 0.8", "click Title.ChangeSEVolume", "show");
            Assert.Contains("m_SEvolumeText: 80/100", shown);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SEVolumeIsSavedWhenLeavingTheTitleAndLoadedAtTheNextStart()
        {
            var game = Start();
            game.Run("set Title.m_SEvolumeSlider 0.3", "click Title.ChangeSEVolume");
            // ChangeSEVolume alone leaves the saved value at 0.5, the same volume the title shows
            // at boot; it is written as 0.3 only once ToVillage leaves the title.
            Assert.Equal(0.5f, ES3.Load<float>("SEVolume", "Settings.es3", -1));
            game.ToVillage();
            Assert.Equal(0.3f, ES3.Load<float>("SEVolume", "Settings.es3", -1));
            Assert.Contains("m_SEvolumeText: 30/100", Start().Run("show"));
        }

        [Fact]
        public void JoystickMovesTheSelectionOnTheTitle()
        {
            // The saved floor makes PushStart open the confirmation window, whose No button then
            // takes the selection.
            ES3.Save("floorNum", 3);
            var game = ProgramStart.Game.Start("pad");
            Assert.Equal("m_startButton", Selected);
            // the confirmation takes the selection once button 0 lets go of the start button
            game.Run("click Title.PushStart", "joystick button 0", "wait 2");
            Assert.Equal("m_confumeNoButton", Selected);
            game.Run("click Title.PushNo", "joystick button 0", "wait 2");
            Assert.Equal("m_startButton", Selected);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void JoystickMovesTheSelectionInTheVillage()
        {
            var game = ProgramStart.Game.Start("pad");
            game.ToVillage();
            // at no facility yet: its two buttons are hidden, nothing is selected
            Assert.Null(EventSystem.current.currentSelectedGameObject);
            // RB: the shortcut to the next facility on the right, the exit
            var shown = game.Run("joystick button 5", "wait 60", "show");
            Assert.Equal("facilityButton", Selected);
            Assert.Contains("facilityButton/m_nameText: Set Out", shown);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void StageSelectStartsTheDungeonAtTheChosenStage()
        {
            // With ClearStageNum 0 saved, pushing right reaches Misty Pass; the next test, which
            // saves nothing, stays on Moonlit Town.
            ES3.Save("ClearStageNum", 0);
            var game = ProgramStart.Game.Start("pad");
            game.ToVillage();
            // Button 5 is RB, the shortcut to the exit facility; button 1 presses its button, and
            // the wait lets the stage select open.
            game.Run("joystick button 5", "wait 60", "joystick button 1", "wait 200");
            Assert.Contains("m_startButtonText: Misty Pass", game.Run("Horizontal=1", "wait 60", "show"));
            var shown = game.Run("click StageSelect.SelectStage", "wait 300", "show");
            // The floor number uses a full-width digit, so the expected text must match it
            // exactly.
            Assert.Contains("m_floorNumTextUI: Misty Pass - Floor １", shown);
            Assert.Equal(1, Maingame.I.stageNum);
            // Read from ES3's default file, where the chosen stage index 1 is saved.
            Assert.Equal(1, ES3.Load("SelectStageNum", -1));
        }

        [Fact]
        public void StageSelectStopsAtTheLastUnlockedStage()
        {
            var game = ProgramStart.Game.Start("pad");
            game.ToVillage();
            game.Run("joystick button 5", "wait 60", "joystick button 1", "wait 200");
            Assert.Contains("m_startButtonText: Moonlit Town", game.Run("Horizontal=1", "wait 60", "show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
