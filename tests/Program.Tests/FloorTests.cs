// The dungeon's floors, entered the way the game enters them (the stage select's passNum and
// screen change, the village's endless-mode screens), built by the game's own floor builders and
// cleared by their own clear conditions.
using System;
using System.IO;
using System.Linq;
using ProgramStart;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class FloorTests : Fresh
    {
        Game m_game;
        static Maingame M => Maingame.I;
        static bool InDungeon => new[] { GameManager.ScreenEnum.Maingame, GameManager.ScreenEnum.RiseInfinity, GameManager.ScreenEnum.DownInfinity,
            GameManager.ScreenEnum.SideInfinity, GameManager.ScreenEnum.EnemyInfinity }.Contains(GameManager.I.screenState);
        static bool Playing => InDungeon && M.m_isEndChangeFloor && M.state == Maingame.StateEnum.Game && Player.I.gameObject.activeSelf;

        public FloorTests() { Debug.Out = TextWriter.Null; }
        public override void Dispose() { Debug.Out = Console.Out; base.Dispose(); }

        /// <summary>Runs frames until done holds (fails after the given number of frames).</summary>
        void Until(Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames && !done(); i += 10) m_game.Run("wait 10");
            Assert.True(done(), "timed out; exceptions: " + string.Join(" | ", PlayerLoop.Exceptions.Select(e => e.Message)));
        }

        /// <summary>From the village into a stage's first floor, as the stage select sends it.</summary>
        void Stage(int stage)
        {
            m_game = Start();
            m_game.ToVillage();
            GameManager.I.passNum[0] = stage;
            GameManager.I.ScreenChange(GameManager.ScreenEnum.Maingame);
            Until(() => Playing);
        }

        static bool NextFloorButtonUp => M.m_NextFloorButton[0].activeSelf && M.m_NextFloorButton[0].GetComponent<UnityEngine.UI.Button>().interactable;

        /// <summary>After a clear: the next-floor button, then the next floor built and running.</summary>
        void NextFloor()
        {
            Until(() => NextFloorButtonUp);
            m_game.Run("click Maingame.ChangeFloorNextButton");
            Until(() => Playing);
        }

        [Fact]
        public void SideRoomIsClearedAtItsGoal()
        {
            Stage(2);
            Assert.Equal(Maingame.FloorType.Right, M.floorType);
            Assert.Equal(Maingame.ClearTypeEnum.Horizontal, M.clearType);
            var room = M.GetComponentInChildren<SideRoom>();
            Player.I.transform.position = new Vector3((room.m_targetXpos - 17) * 60, Player.I.transform.position.y, 0);
            NextFloor();
            Assert.Equal(1, M.floorNum);
            Assert.Equal(Maingame.FloorType.RandomRoom, M.floorType);
            Assert.Contains("Snowy Town - Floor ２", m_game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>A scroll-down floor (Misty Pass, map Mist_9) clears where the player passes its target point's row.</summary>
        [Fact]
        public void ScrollDownFloorIsClearedAtItsTargetPointsRow()
        {
            Stage(1);
            while (M.clearType != Maingame.ClearTypeEnum.FixedDown)
            {
                m_game.Run("click Maingame.YesNextFloor", "wait 10", "click Maingame.ChangeFloorNextButton");
                Until(() => Playing);
            }
            // the view follows a player who falls faster than it scrolls
            var view = CameraController.I.transform.position.y;
            Player.I.transform.position += Vector3.down * 600;
            m_game.Run("wait 1");
            Assert.True(CameraController.I.transform.position.y < view - 300);
            var goal = (M.m_fixedStage.targetPos.y + 18) * 60;
            Player.I.transform.position = new Vector3(Player.I.transform.position.x, goal + 10, 0);
            m_game.Run("wait 1");
            Assert.False(M.isTargetClear || NextFloorButtonUp);
            Player.I.transform.position = new Vector3(Player.I.transform.position.x, goal - 10, 0);
            Until(() => NextFloorButtonUp);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        static Item Exit => ItemManager.I.itemObj.FirstOrDefault(i => i.gameObject.activeSelf && ItemDataBase.data[i.status.itemDataBaseID].type == ItemData.TypeEnum.Exit);

        /// <summary>What the player's hits do to every living enemy of the floor: take all its HP.</summary>
        static void DestroyEnemies()
        {
            foreach (var e in EnemyManager.I.enemyObj.Where(e => e.gameObject.activeSelf && e.status.isEnemy && e.state != Enemy.StateEnum.Die))
                e.UpdateHP(-e.status.HP, Vector2.up);
        }

        [Fact]
        public void RandomRoomOpensItsExitWhenTheEnemiesAreDestroyedAndIsClearedThere()
        {
            Stage(3);
            Assert.Equal(Maingame.FloorType.RandomRoom, M.floorType);
            Assert.Equal(Maingame.ClearTypeEnum.DestroyExit, M.clearType);
            Assert.Equal("出口鍵", ItemDataBase.data[Exit.status.itemDataBaseID].itemKey);
            // locked: only a key floor's door key opens this exit
            Player.I.transform.position = Exit.transform.position;
            m_game.Run("wait 30");
            Assert.Equal(Maingame.StateEnum.Game, M.state);
            DestroyEnemies();
            Until(() => M.clearType == Maingame.ClearTypeEnum.Exit);
            Assert.Equal("出口", ItemDataBase.data[Exit.status.itemDataBaseID].itemKey);
            Player.I.transform.position = Exit.transform.position + Vector3.up * 120;
            m_game.Run("wait 5");
            Player.I.transform.position = Exit.transform.position;
            Until(() => M.state == Maingame.StateEnum.ConfirmNextFloor);
            // the floor stays until the player says yes
            m_game.Run("click Maingame.NoNextFloor", "wait 10");
            Assert.Equal(Maingame.StateEnum.Game, M.state);
            Assert.Equal(0, M.floorNum);
            Player.I.transform.position = Exit.transform.position + Vector3.up * 120;
            m_game.Run("wait 5");
            Player.I.transform.position = Exit.transform.position;
            Until(() => M.state == Maingame.StateEnum.ConfirmNextFloor);
            m_game.Run("click Maingame.YesNextFloor");
            NextFloor();
            Assert.Equal(1, M.floorNum);
            Assert.Contains("Cave - Floor ２", m_game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void RiseRoomBuildsUpwardAndIsClearedAtItsTop()
        {
            Stage(2);
            var side = M.GetComponentInChildren<SideRoom>();
            Player.I.transform.position = new Vector3((side.m_targetXpos - 17) * 60, Player.I.transform.position.y, 0);
            Until(() => NextFloorButtonUp);
            // No stage's floor plan names a rise room: the next-floor button builds the floor type set here
            M.floorType = Maingame.FloorType.Up;
            m_game.Run("click Maingame.ChangeFloorNextButton");
            Until(() => Playing);
            var room = M.GetComponentInChildren<RiseRoom>();
            Assert.Equal(Maingame.ClearTypeEnum.Vertical, M.clearType);
            Assert.Equal(1, room.wallDirection);
            var camera = Camera.main.transform.position.y;
            m_game.Run("wait 120");
            Assert.True(Camera.main.transform.position.y > camera, "the camera climbs");
            Player.I.transform.position = new Vector3(Player.I.transform.position.x, (room.m_targetYpos - 17) * 60, 0);
            NextFloor();
            Assert.Equal(2, M.floorNum);
            Assert.Equal(Maingame.FloorType.RandomRoom, M.floorType);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>From the village into an endless mode, as its facility button sends it.</summary>
        void Endless(GameManager.ScreenEnum mode)
        {
            m_game = Start();
            m_game.ToVillage();
            GameManager.I.ScreenChange(mode);
            Until(() => Playing);
        }

        /// <summary>The run ends when the scrolling view leaves the player behind: game over, with the best score kept.</summary>
        [Theory]
        [InlineData(GameManager.ScreenEnum.RiseInfinity, Maingame.FloorType.UpInfinity, 0, 600, "logRiseInfinity0")]
        [InlineData(GameManager.ScreenEnum.DownInfinity, Maingame.FloorType.DownInfinity, 0, -120, "logDownInfinity0")]
        [InlineData(GameManager.ScreenEnum.SideInfinity, Maingame.FloorType.RightInfinity, 300, 0, "logRightInfinity0")]
        public void EndlessScrollingRunEndsWhenTheViewLeavesThePlayer(GameManager.ScreenEnum mode, Maingame.FloorType floor, float dx, float dy, string record)
        {
            Endless(mode);
            Assert.Equal(floor, M.floorType);
            // endless traps hit by the score made (Trap.Init), not by the mode's stage number: at the start, by their kind alone
            var traps = TrapManager.I.m_trap.Where(t => t.gameObject.activeSelf).ToList();
            Assert.NotEmpty(traps);
            Assert.All(traps, t => Assert.InRange(t.GetComponentInChildren<Attack>(true).status.attack, -60, 0));
            Func<float> score = () => floor == Maingame.FloorType.RightInfinity ? SideRoomInfinity.I.score : RiseRoomInfinity.I.score;
            var start = score();
            Player.I.transform.position += new Vector3(dx, dy, 0);
            Until(() => M.state == Maingame.StateEnum.GameOver, 6000);
            // the best score is the distance made when the run ended
            var best = ES3.Load<float>(record, 0);
            // the sideways view scrolls on by itself and overtakes a player who stands still
            if (floor == Maingame.FloorType.RightInfinity) Assert.True(Camera.main.transform.position.x > Player.I.transform.position.x + 250);
            Assert.InRange(best, start + Math.Abs(dx + dy) - 30, score());
            Assert.Contains("Score</color> " + StringWidthConverter.ConvertToFullWidth((best / 60f).ToString("F2")), m_game.Run("show"));
            // back in the village, the rising and the sideways runs show their best
            m_game.Run("click Maingame.GameOverEndButton", "wait 200");
            if (floor != Maingame.FloorType.DownInfinity)
                Assert.Contains("InfinityScore: " + StringWidthConverter.ConvertToFullWidth((best / 60f).ToString("F2")), m_game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>A continued run is timed by the stage it plays, not by the stage number Init is passed.</summary>
        [Fact]
        public void AContinuedRunOfAnUnclearedStageIsNotTimed()
        {
            ES3.Save("ClearStageNum", 0);
            m_game = Start();
            m_game.ToVillage();
            m_game.Run("click MainMenu.PushShotCut false", "wait 30", "click MainMenuFacilittyButton.PushButton true", "wait 200",
                "click StageSelect.PushRight", "wait 60", "click StageSelect.SelectStage");
            Until(() => Playing);
            Assert.Equal(1, M.stageNum);
            m_game.Run("click Maingame.YesNextFloor", "wait 120", "click Maingame.ChangeFloorSaveButton", "wait 200");
            m_game = Start();
            m_game.Run("click continueButton/buttonScript.Decide");
            Until(() => Playing);
            Assert.Equal(1, M.stageNum);
            Assert.Equal(TimeAttack.TimeAttackTypeEnum.None, UnityEngine.Object.FindObjectOfType<TimeAttack>().timeAttackType);
            Assert.DoesNotContain("m_timeAttackText", m_game.Run("show"));
        }

        [Fact]
        public void EndlessBattleCountsTheEnemiesDestroyedUntilThePlayerFalls()
        {
            Endless(GameManager.ScreenEnum.EnemyInfinity);
            Assert.Equal(Maingame.ClearTypeEnum.EnemyInfinity, M.clearType);
            Func<Enemy> spawned = () => EnemyManager.I.enemyObj.FirstOrDefault(e => e.gameObject.activeSelf && e.status.isEnemy && e.state != Enemy.StateEnum.Die);
            Until(() => spawned() != null);
            spawned().UpdateHP(-100000, Vector2.up);
            Until(() => EnemyInfinity.I.score == 1);
            m_game.Run("wait 2");
            Assert.Equal("１", M.m_targetText.text);
            // a fatal hit, as an enemy's or a bullet's would land
            Player.I.UpdateHp(-Player.I.status.HP);
            Until(() => M.state == Maingame.StateEnum.GameOver);
            Assert.Equal(1, ES3.Load<int>("logEnemyInfinity0", 0));
            Assert.Contains("Score</color> １", m_game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void BossShooterEndsTheStageWhenTheBossFalls()
        {
            m_game = Start();
            m_game.ToVillage();
            m_game.Run("click MainMenu.PushShotCut false", "wait 30", "click MainMenuFacilittyButton.PushButton true", "wait 200");
            // the stage select's debug buttons: every stage open, straight to the last floor
            m_game.Run("click StageSelect.PushStageDebug", "click StageSelect.PushRight", "wait 60");
            ((UnityEngine.UI.Toggle)typeof(StageSelect).GetField("m_bossDebugToggle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(StageSelect.I)).isOn = true;
            m_game.Run("click StageSelect.PushBossDebug", "click StageSelect.SelectStage");
            Until(() => Playing);
            Assert.Equal(15, M.floorNum);
            Assert.Equal(Maingame.FloorType.BossShooter, M.floorType);
            Assert.True(Player.I.isCar);
            var boss = M.m_boss[0];
            Assert.True(M.m_isBossStage && boss.status.isBoss);
            boss.UpdateHP(-boss.status.HP, Vector2.up);
            Until(() => M.floorNum == 16);
            Assert.True(ES3.KeyExists("clearTime0_1"), "the stage's clear time is kept");
            Assert.Equal(1, ES3.Load<long>("logWinNum", 0));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// A stage's wall kind (GameManager.StageNumToWallType) shapes its random rooms: the water and
        /// wind kinds build one room and no corridors, the wind kind blows; and it picks the wall traps
        /// (Maingame.CheckWallTrapStageSettings): needles everywhere, and the kind's own trap - lights
        /// in the cave, terraces on castle walls, air where the water stands. Trap damage grows with
        /// the stage (Trap.Init: a needle's 10 times stage/2 + 1).
        /// </summary>
        [Fact]
        public void RandomRoomsTakeTheirPlanAndWallTrapsFromTheStagesWallKind()
        {
            m_game = Start();
            m_game.ToVillage();
            var needles = new[] { TrapManager.Type.Needle0, TrapManager.Type.Needle1, TrapManager.Type.NeedleDinamic0, TrapManager.Type.NeedleDinamic1 };
            var water = new[] { TrapManager.Type.Water0, TrapManager.Type.Water1, TrapManager.Type.Water2 };
            foreach (var (stage, own, oneRoom) in new[] {
                (3, new[] { TrapManager.Type.CreateLight, TrapManager.Type.CreateLightSide }, false),
                (4, new TrapManager.Type[0], true),
                (6, new[] { TrapManager.Type.Terrace }, false),
                (7, new[] { TrapManager.Type.Air }, true) })
            {
                GameManager.I.passNum[0] = stage;
                // each stage's room is drawn from its own seed, whatever the stage before it drew
                UnityEngine.Random.InitState(stage);
                GameManager.I.ScreenChange(GameManager.ScreenEnum.Maingame);
                m_game.Run("wait 30");
                Until(() => Playing);
                Assert.Equal(Maingame.FloorType.RandomRoom, M.floorType);
                var room = M.GetComponentInChildren<RandomRoom>();
                Assert.Equal(oneRoom, !room.mapData.Any(column => column.Contains(2)));
                Assert.Equal(stage == 4, M.wind != Vector2.zero);
                var traps = TrapManager.I.m_trap.Where(t => t.gameObject.activeSelf).ToList();
                var kinds = traps.Select(t => t.type).Distinct().ToList();
                Assert.Subset(needles.Concat(own).Concat(stage == 7 ? water : new TrapManager.Type[0]).ToHashSet(), kinds.ToHashSet());
                if (own.Length > 0) Assert.Contains(kinds, own.Contains);
                Assert.All(traps.Where(t => t.type == TrapManager.Type.Needle0), t => Assert.Equal(-10 * (stage / 2f + 1), t.GetComponentInChildren<Attack>(true).status.attack));
                if (stage == 3)
                {
                    // once the floor is in play, a light drops its torch beside it (Trap.CreateLight)
                    var light = traps.First(t => t.type == TrapManager.Type.CreateLight || t.type == TrapManager.Type.CreateLightSide);
                    Assert.Contains(ItemManager.I.itemObj, i => i.gameObject.activeSelf && ItemDataBase.data[i.status.itemDataBaseID].itemKey == "松明"
                        && Math.Abs(i.transform.position.x - light.transform.position.x) < Maingame.BLOCKSIZE);
                }
            }
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SideRoomTakesAFifthOfTheHealthFromAPlayerLeftBehindAndRestartsThem()
        {
            Stage(2);
            var start = Player.I.transform.position;
            // the view scrolls on; the player who stands still falls 250 behind it and is taken off
            int hp = 0;
            for (int i = 0; i < 1200 && Player.I.gameObject.activeSelf; i++)
            {
                hp = Player.I.status.HP;
                m_game.Run("wait 1");
            }
            Assert.Equal(hp - Player.I.status.HPMax / 5, Player.I.status.HP);
            Until(() => Playing);
            Assert.Equal(start.x, Player.I.transform.position.x);
            Assert.Equal(0, M.floorNum);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
