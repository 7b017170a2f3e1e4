// The village screens: the facilities open and close, enhance, character select, build-up, the log,
// the status view and the settings.
using System.Linq;
using ProgramStart;
using UnityEngine;
using Xunit;
using Facility = MainMenuFacility.TypeEnum;

namespace Program.Tests
{
    /// <summary>
    /// Tests for the village screens. Each test first seeds facility levels, money, villagers or
    /// logs with ES3.Save or BattleLog.SaveLog, then starts the game and walks to a facility. Run
    /// commands open a screen, act on it and close it, and the test checks MainMenu.I.state, the
    /// shown text, active GameObjects and the saved values.
    /// </summary>
    public class VillageTests : Fresh
    {
        /// <summary>Into the village, then along the street by the right shortcut to the facility.</summary>
        static Game VillageAt(Game game, Facility facility)
        {
            game.ToVillage();
            // Presses the shortcut at most 14 times until the button shows the wanted facility and
            // is active; the cap stops the loop from running forever if that facility is never
            // reached, and the assert below then fails.
            for (int i = 0; i < 14 && !(MainMenuFacilittyButton.I.type == facility && MainMenuFacilittyButton.I.gameObject.activeSelf); i++)
                game.Run("click MainMenu.PushShotCut false", "wait 30");
            // Only the type is checked here, so a matching button that is still hidden passes this
            // check.
            Assert.Equal(facility, MainMenuFacilittyButton.I.type);
            return game;
        }

        /// <summary>
        /// Each row gives the facility to stand at (Null means staying where ToVillage leaves the
        /// player), the open and close commands, the state expected while open, and the name of a
        /// GameObject that is found only while the screen is open.
        /// </summary>
        [Theory]
        [InlineData(Facility.House, "click MainMenuFacilittyButton.PushButton true", "click Inventory.ToggleInventory", MainMenu.StateEnum.House, "m_itemListWindow")]
        [InlineData(Facility.Null, "click MainMenu.OpenPos", "click Inventory.ToggleInventory", MainMenu.StateEnum.Pos, "m_itemListWindow")]
        [InlineData(Facility.JudgeHouse, "click MainMenuFacilittyButton.PushButton true", "click Inventory.ToggleInventory", MainMenu.StateEnum.Judgement, "m_itemListWindow")]
        [InlineData(Facility.Smith, "click MainMenuFacilittyButton.PushButton true", "click Inventory.ToggleInventory", MainMenu.StateEnum.ReinForce, "m_itemListWindow")]
        [InlineData(Facility.ToolShop, "click MainMenuFacilittyButton.PushButton true", "click Inventory.ToggleInventory", MainMenu.StateEnum.ToolShop, "m_itemListWindow")]
        [InlineData(Facility.BattleLog, "click MainMenuFacilittyButton.PushButton true", "click Log.PushBackButton", MainMenu.StateEnum.Log, "Log")]
        [InlineData(Facility.CharaEnhance, "click MainMenuFacilittyButton.PushButton true", "click CharaEnhance.PushBackButton", MainMenu.StateEnum.CharaEnhance, "CharaEnhance")]
        [InlineData(Facility.SelectChara, "click MainMenuFacilittyButton.PushButton true", "click SelectCharactor.PushBackButton", MainMenu.StateEnum.SelcetChara, "SelectChara")]
        [InlineData(Facility.Null, "click MainMenu.OpenRebirth", "click SetRebirth.PushBackButton", MainMenu.StateEnum.Rebirth, "SetRebirth")]
        [InlineData(Facility.Smith, "click MainMenuBuildUpButton.PushButton true", "click MainMenuBuildUpButton.PushConfirmNoButton", MainMenu.StateEnum.BuildUp, "m_ConfirmWindow")]
        [InlineData(Facility.Null, "click StatusButton.PushButton", "click CheckStatus.PushBackButton", MainMenu.StateEnum.CharaStatus, "CheckStatus")]
        public void EveryFacilityOpensAndCloses(Facility at, string open, string close, MainMenu.StateEnum state, string window)
        {
            // Each key is built from the enum name, for example "lvSmith"; every facility in the
            // list is set to level 1 before Start loads it.
            foreach (var f in new[] { Facility.House, Facility.Smith, Facility.JudgeHouse, Facility.ToolShop, Facility.CharaEnhance })
                ES3.Save("lv" + f, 1);
            var game = Start();
            if (at == Facility.Null) game.ToVillage(); else VillageAt(game, at);

            game.Run(open, "wait 5");
            Assert.Equal(state, MainMenu.I.state);
            // GameObject.Find returns only active objects, so after the close command, Null means
            // the window was hidden or destroyed.
            Assert.NotNull(GameObject.Find(window));

            game.Run(close, "wait 5");
            Assert.Equal(MainMenu.StateEnum.MainMenu, MainMenu.I.state);
            Assert.Null(GameObject.Find(window));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EnhancingRaisesTheStatusAndSpendsTheMoney()
        {
            ES3.Save("lvCharaEnhance", 1);
            // Starts with 5000; one enhancement costs 1000, which leaves the 4000 checked below.
            ES3.Save<long>("money", 5000);
            var game = VillageAt(Start(), Facility.CharaEnhance);

            game.Run("click MainMenuFacilittyButton.PushButton true", "click CharaEnhance.PushDecide");
            var shown = game.Run("show");
            Assert.Contains("CharaEnhance/m_messageText: Enhanced!", shown);
            Assert.Contains("CharaEnhance/m_lvText: Lv１／１", shown);
            Assert.Equal(1, ES3.Load<int>("chara0Enhance0"));
            Assert.Equal(4000, ES3.Load<long>("money"));

            game.Run("click CharaEnhance.PushBackButton", "click StatusButton.PushButton");
            // The status view reads the saved enhancement, so HP shows 110 after one level.
            Assert.Contains("CheckStatus/m_statusNum0: １１０／１１０", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void EnhancingStopsAtTheFacilityLevelAndWithoutMoney()
        {
            ES3.Save("lvCharaEnhance", 1);
            // 1500 pays for the first enhancement (1000) and leaves 500, too little for the next
            // kind, which costs 1000.
            ES3.Save<long>("money", 1500);
            var game = VillageAt(Start(), Facility.CharaEnhance);
            game.Run("click MainMenuFacilittyButton.PushButton true", "click CharaEnhance.PushDecide");

            // HP is at the facility's level 1 now; the next kind costs 1000 and 500 is left
            game.Run("click CharaEnhance.PushDecide");
            Assert.Contains("m_messageText: Maximum level", game.Run("show"));
            game.Run("click CharaEnhance.ChangeMenu 1", "click CharaEnhance.PushDecide");
            Assert.Contains("m_messageText: Not enough money.", game.Run("show"));
            Assert.Equal(1, ES3.Load<int>("chara0Enhance0"));
            // The default 0 covers the key never being written, since the failed try saves
            // nothing.
            Assert.Equal(0, ES3.Load<int>("chara0Enhance1", 0));
            // Neither refused try spends money: the balance is still 1500 minus 1000.
            Assert.Equal(500, ES3.Load<long>("money"));
        }

        [Fact]
        public void ChoosingACharacterIsSavedAndShown()
        {
            var game = VillageAt(Start(), Facility.SelectChara);
            game.Run("click MainMenuFacilittyButton.PushButton true", "wait 2");
            // the stick to the right (the toggle's change calls ChangeCharactor); the third character is locked
            game.Run("click SelectCharactor.PushRight", "wait 5", "click SelectCharactor.PushRight", "wait 5");
            Assert.Contains("SelectChara/m_charaName: Geisha", game.Run("show"));

            game.Run("click SelectCharactor.PushBackButton", "click StatusButton.PushButton");
            // The saved value is the enum member Geisya, while the screens show the name Geisha.
            Assert.Equal(Player.CharaEnum.Geisya, ES3.Load<Player.CharaEnum>("useChara"));
            Assert.Contains("CheckStatus/m_charaName: Geisha", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>With a controller, B opens the character select while A is still held from a jump, and it stays open.</summary>
        [Fact]
        public void ThePadCharacterSelectStaysOpenWhileAIsHeld()
        {
            var game = VillageAt(ProgramStart.Game.Start("pad"), Facility.SelectChara);
            // Button 0 is pressed before and after button 1 opens the screen; the state must still
            // be SelcetChara after both later presses.
            game.Run("joystick button 0", "joystick button 1", "wait 1", "joystick button 0", "wait 1", "joystick button 0", "wait 1");
            Assert.Equal(MainMenu.StateEnum.SelcetChara, MainMenu.I.state);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RebirthChosenStaysOnAtTheNextStart()
        {
            var game = Start();
            game.ToVillage();
            game.Run("click MainMenu.OpenRebirth", "wait 2", "click SetRebirth.ChangeRebirthNum 1", "click SetRebirth.PushBackButton");
            // A fresh start followed by ToVillage reloads the rebirth number from ES3's default
            // file.
            Start().ToVillage();
            Assert.Equal(1, MainMenu.I.rebirthNum);
            Assert.Equal(1, ES3.Load("SelectStageRebirthNum", 0));
        }

        [Fact]
        public void BuildingUpAFacilitySpendsVillagersAndRaisesItsLevel()
        {
            ES3.Save("lvToolShop", 1);
            // Five villagers: raising the Tool Shop from 1 to 2 costs 2, which leaves 3, shown as
            // the full-width ３.
            ES3.Save("villageItemNum", 5);
            var game = VillageAt(Start(), Facility.ToolShop);

            game.Run("click MainMenuBuildUpButton.PushButton true");
            Assert.Contains("m_confirmTitleText: Upgrade the Tool Shop?", game.Run("show"));
            // The long wait lets the build-up finish and return to the main menu before the
            // checks.
            game.Run("click MainMenuBuildUpButton.PushConfirmYesButton", "wait 220");

            Assert.Equal(2, ES3.Load<int>("lvToolShop"));
            Assert.Equal(3, ES3.Load<int>("villageItemNum"));
            Assert.Contains("m_villageNumText: ３", game.Run("show"));
            Assert.Equal(MainMenu.StateEnum.MainMenu, MainMenu.I.state);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void BuildUpIsRefusedWithTooFewVillagersAndEndsAtTheTopLevel()
        {
            // Level 2 with 2 villagers: the first Yes is refused, so the level stays 2 and the
            // confirm window stays open.
            ES3.Save("lvJudgeHouse", 2);
            ES3.Save("villageItemNum", 2);
            var game = VillageAt(Start(), Facility.JudgeHouse);

            game.Run("click MainMenuBuildUpButton.PushButton true", "click MainMenuBuildUpButton.PushConfirmYesButton");
            Assert.Equal(2, ES3.Load<int>("lvJudgeHouse"));
            Assert.NotNull(GameObject.Find("m_ConfirmWindow"));

            // After DebugVillage the same Yes succeeds; level 3 is the top, so the build-up button
            // is gone afterwards.
            game.Run("click MainMenu.DebugVillage", "click MainMenuBuildUpButton.PushConfirmYesButton", "wait 5");
            Assert.Equal(3, ES3.Load<int>("lvJudgeHouse"));
            Assert.Equal(0, ES3.Load<int>("villageItemNum"));
            Assert.Null(GameObject.Find("buildUpButton"));
        }

        [Fact]
        public void TheLogShowsTheSavedRecords()
        {
            var game = Start();
            // The first two enemies marked isList; the second search starts at first + 1 so it
            // cannot find the first one again.
            int first = EnemyDataBase.data.FindIndex(e => e.isList), second = EnemyDataBase.data.FindIndex(first + 1, e => e.isList);
            // The log is saved before the village opens the Log screen, so the screen shows these
            // values: 1 win, 42 jumps and 3 defeats of the first listed enemy.
            var log = new BattleLog();
            log.Init();
            log.winNum = 1;
            log.jumpNum = 42;
            log.destoroyNum[(int)EnemyDataBase.data[first].type] = 3;
            log.SaveLog();
            VillageAt(game, Facility.BattleLog).Run("click MainMenuFacilittyButton.PushButton true");

            var shown = game.Run("show");
            // The first line is winNum (1) and the last is jumpNum (42).
            Assert.Contains("Log/m_logNumText: １\n１\n０\n０\n０\n４２\n", shown);
            Assert.Contains("Log/m_enemyNameText: " + LocalizationManager.I.GetLocalizedString(EnemyDataBase.data[first].enemyName), shown);
            Assert.Contains("Log/m_enemyDestroyNumText: Defeated: ３", shown);
            // an enemy never defeated is listed without its name
            game.Run("click Log.ChangeEnemyList " + second);
            Assert.Contains("Log/m_enemyNameText: ？？？", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>With a controller, the stick walks down the log's enemy list to its last row.</summary>
        [Fact]
        public void ThePadStickReachesTheLastRowOfTheEnemyLog()
        {
            var game = VillageAt(ProgramStart.Game.Start("pad"), Facility.BattleLog);
            game.Run("joystick button 1", "wait 2");
            // One downward push per entry, each with two waits, is enough to reach the last row
            // even from the first; the test then checks that the last entry's id is selected.
            for (int i = 0; i < Log.I.enemyList.Count; i++) game.Run("Vertical=-1", "wait 1", "wait 1");
            Assert.Equal(Log.I.enemyList[^1].m_id, Log.I.m_selectID);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheStatusViewTurnsBetweenItsTwoPages()
        {
            var game = Start();
            game.ToVillage();
            // Turning back from the first page keeps page 0 shown, and that page has no left
            // arrow.
            game.Run("click StatusButton.PushButton", "click CheckStatus.ChangePage -1");
            Assert.NotNull(GameObject.Find("m_pageObj0"));
            Assert.Null(GameObject.Find("m_sideArrow0"));
            // Two turns forward stop on page 1, which shows the left arrow and no right arrow.
            game.Run("click CheckStatus.ChangePage 1", "click CheckStatus.ChangePage 1");
            Assert.NotNull(GameObject.Find("m_pageObj1"));
            Assert.NotNull(GameObject.Find("m_sideArrow0"));
            Assert.Null(GameObject.Find("m_sideArrow1"));
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAtTheNextStart()
        {
            var game = Start();
            game.Run("click settingsButton/buttonScript.Decide", "wait 200",
                "set Settings.m_BGMvolumeSlider 0.2", "click Settings.ChangeBGMVolume", "set Settings.m_SEvolumeSlider 0.8", "click Settings.ChangeSEVolume",
                "click Settings.ChangeVolumeEnd",
                // 5 x 480 is wider than the display: refused; 3 is taken
                "click Settings.UpResolution", "click Settings.DownResolution",
                "set Settings.m_fullScreenToggle true", "click Settings.ChangeFullScreen",
                "set Settings.m_mouseInputToggle false", "set Settings.m_joyStickInputToggle true", "click Settings.SetInput",
                "click Settings.EndSettings", "wait 200");

            // the next start, with the controller connected
            game = Game.Start("pad");
            game.Run("click settingsButton/buttonScript.Decide", "wait 200");
            var shown = game.Run("show");
            Assert.Contains("m_BGMvolumeText: 20/100", shown);
            Assert.Contains("m_SEvolumeText: 80/100", shown);
            Assert.Contains("m_screenResolutionText: -", shown);
            // The scale of 3 chosen in settings is still in use after the restart.
            Assert.Equal(3, GameManager.I.ScreenResolutionScale);
            Assert.True(GameManager.I.isFullScreen);
            // The saved joystick input holds at the next start, which is made with "pad".
            Assert.False(GameManager.ISMOUSEINPUT);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
