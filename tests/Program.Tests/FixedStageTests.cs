// Fixed stages (map data under Resources/mapdata), the tutorial, the end-of-stage events and the
// time attack record. A shipped map starts the player apart from the exit; a test takes the player
// to the floor's items and then its exit (or fells the boss of a boss floor), confirms and takes the
// next floor.
using System.Linq;
using System.Reflection;
using ProgramStart;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class FixedStageTests : Fresh
    {
        /// <summary>
        /// The player at each item of the floor, the exit last (keys open a locked exit), and Yes on the
        /// next-floor window; a boss floor's boss felled instead. Then (unless the stage ends there) the
        /// next-floor button.
        /// </summary>
        static void NextFloor(Game game, bool last = false)
        {
            if (Maingame.I.m_isBossStage)
            {
                var boss = Maingame.I.m_boss[0];
                boss.UpdateHP(-boss.status.HP, Vector2.up);
                for (int i = 0; i < 600 && Maingame.I.state != Maingame.StateEnum.Event; i++) game.Run("wait 1");
            }
            else
            {
                foreach (var item in ItemManager.I.itemObj.Where(i => i.gameObject.activeSelf).OrderBy(i => ItemDataBase.data[i.status.itemDataBaseID].type == ItemData.TypeEnum.Exit).ToList())
                {
                    Player.I.transform.position = item.transform.position;
                    game.Run("wait 2");
                }
                game.Run("click Maingame.YesNextFloor", "wait 10");
            }
            if (!last) game.Run("click Maingame.ChangeFloorNextButton", "wait 200");
        }

        static void ClearStage(Game game, int floors)
        {
            for (int i = 0; i < floors; i++) NextFloor(game, i == floors - 1);
        }

        /// <summary>A click ends a page's typing (after the letter it waits on); the next one turns the page. Returns what the pages showed.</summary>
        static string[] ReadEvent(Game game, int pages)
        {
            var shown = new string[pages];
            for (int i = 0; i < pages; i++)
            {
                game.Run("click EventManager.Click", "wait 5");
                shown[i] = game.Run("show");
                game.Run("click EventManager.Click", "wait 1");
            }
            game.Run("wait 200");
            return shown;
        }

        static float RecordOf(int stage) => ES3.Load("clearTime0_" + stage, -1f);

        [Fact]
        public void FixedFloorIsBuiltFromItsMapAndClearsToTheNextFloor()
        {
            var game = Start();
            game.ToDungeon();
            // 0_0: clear rule 240 (Exit), the start at cell (2,13), the exit at (4,4) up on a ledge
            Assert.Equal(Maingame.ClearTypeEnum.Exit, Maingame.I.clearType);
            Assert.Equal(new Vector2(240, -240), Maingame.I.m_exitPos);
            Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
            Assert.Contains("m_floorNumTextUI: Moonlit Town - Floor １", game.Run("show"));

            NextFloor(game);
            Assert.Equal(1, Maingame.I.floorNum);
            Assert.Contains("m_floorNumTextUI: Moonlit Town - Floor ２", game.Run("show"));
            Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TutorialStepsThroughItsFloorsAndEndsWithItsEventOnTheTitle()
        {
            var game = Start();
            // what a scene button (buttonScript) set to the tutorial screen does
            GameManager.I.ScreenChange(GameManager.ScreenEnum.TutorialMaingame);
            game.Run("wait 300");
            // the tutorial's own maps t0..t6 and their exits, not the stage's 0_x
            var exits = new[] { (13, 13), (4, 4), (4, 4), (13, 13), (11, 4), (11, 4), (2, 13) };
            for (int floor = 0; floor < 7; floor++)
            {
                Assert.Equal(floor, Maingame.I.floorNum);
                Assert.Equal(new Vector2(exits[floor].Item1 * 60, -exits[floor].Item2 * 60), Maingame.I.m_exitPos);
                Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
                NextFloor(game, floor == 6);
            }
            Assert.Equal(Maingame.StateEnum.Event, Maingame.I.state);
            var pages = ReadEvent(game, 2);
            // serif/999e: the voice command (●声00) is read, not shown
            Assert.Contains("m_serifText: That is the end of the training.\n", pages[0]);
            Assert.Contains("m_serifText: Now, off you go.\n", pages[1]);
            Assert.Equal(GameManager.ScreenEnum.Title, GameManager.I.screenState);
            // a tutorial records no cleared stage and no best time
            Assert.Equal(-1, ES3.Load("ClearStageNum", -1));
            Assert.Equal(-1f, RecordOf(0));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TimeAttackRecordsItsTime()
        {
            ES3.Save("ClearStageNum", 0); // stage 0 cleared before: its run is a time attack
            var game = Start();
            game.ToDungeon();
            var timeAttack = Object.FindObjectOfType<TimeAttack>();
            Assert.Equal(TimeAttack.TimeAttackTypeEnum.TimeAttack, timeAttack.timeAttackType);
            Assert.Contains("m_timeAttackText: ００：０", game.Run("show"));

            ClearStage(game, 7);
            Assert.True(timeAttack.time > 0);
            Assert.Equal(timeAttack.time, RecordOf(0));
            // stage0_ende, then back to the village and on to the stage select, which shows the record
            Assert.Contains("m_serifText: You made it through the Moonlit Town.\n", ReadEvent(game, 2)[0]);
            Assert.Equal(GameManager.ScreenEnum.MainMenu, GameManager.I.screenState);
            game.Run("click MainMenu.PushShotCut false", "wait 30", "click MainMenuFacilittyButton.PushButton true", "wait 200");
            Assert.Contains("m_clearTimeText: Best time 0:" + RecordOf(0).ToString("F2"), game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void StageEndKeepsTheBetterRecordsAndSpeaksTheChosenLanguage()
        {
            Application.systemLanguage = SystemLanguage.Japanese;
            ES3.Save("ClearStageNum", 1);
            ES3.Save("clearTime0_0", 1f);
            var game = Start();
            game.ToDungeon();
            ClearStage(game, 7);
            // a slower time and a lower stage leave the records as they were
            Assert.Equal(1f, RecordOf(0));
            Assert.Equal(1, ES3.Load("ClearStageNum", -1));
            // any language but English reads the event without the "e" suffix: serif/stage0_end
            Assert.Contains("m_serifText: 月夜の城下を抜けた。\n", ReadEvent(game, 2)[0]);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void MissingOptionalLayersPlaceNoTrapAndGiveExitsNoNumber()
        {
            var game = Start();
            game.Run("click tutorialButton/buttonScript.Decide", "wait 300");
            // t0 ships no _trap2.._trap4 or _number: they read as -1, not as trap 0 (Needle0) or exit 0
            var stage = Maingame.I.m_fixedStage;
            Assert.All(new[] { stage.trapData2, stage.trapData3, stage.trapData4, stage.numberData }, layer => Assert.All(layer.SelectMany(c => c), v => Assert.Equal(-1, v)));
            Assert.DoesNotContain(TrapManager.I.m_trap, t => t.gameObject.activeSelf);
            Assert.Equal(-1, Maingame.I.changeFloorNum);
        }

        [Fact]
        public void MistFloorPlacesItsTrapsAndWallsByTheirNames()
        {
            ES3.Save("ClearStageNum", 0);
            ES3.Save("SelectStageNum", 1);
            var game = Start();
            game.ToDungeon();
            var stage = Maingame.I.m_fixedStage;
            Assert.Equal(Maingame.FloorType.Fixd, Maingame.I.floorType);
            // Mist_0's trap layers, at their cells; needles on the left wall (angle 1) stand 30 out of it
            var traps = TrapManager.I.m_trap.Where(t => t.gameObject.activeSelf).ToDictionary(t => (Vector2)t.transform.position, t => t);
            Assert.Equal(4, traps.Count);
            // code 1 (Needle1) under a code 0 in the first layer becomes Needle0; one under a code 1 stays
            Assert.Equal(TrapManager.Type.Needle0, traps[new Vector2(30, -600)].type);
            Assert.Equal(TrapManager.Type.Needle0, traps[new Vector2(30, -660)].type);
            var needle1 = traps[new Vector2(30, -720)];
            Assert.Equal(TrapManager.Type.Needle1, needle1.type);
            Assert.Equal(TrapManager.Type.Water0, traps[new Vector2(420, -780)].type); // code 32 in _trap2
            // a trap on a fixed floor hits by the stage: Needle1's -30 times (1 / 2 + 1) on stage 1
            var attack = (Attack)typeof(Trap).GetField("attack", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(needle1);
            Assert.Equal(-45f, attack.status.attack);
            Assert.Equal(AttackStatus.AbnormalEnum.Poison, attack.status.abnormalCondition);
            // the Mist walls take sprite row 5: the wall under the exit, open above (1), is sprite 5 * 16 + 1
            var under = stage.GetComponentsInChildren<Wall>().Single(w => w.transform.parent == stage.transform && (Vector2)w.transform.position == new Vector2(780, -840));
            Assert.Equal("m_wallSprite81", under.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
