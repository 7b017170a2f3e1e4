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
        static bool InDungeon => GameManager.I.screenState != GameManager.ScreenEnum.ScreenChange && GameManager.I.screenState != GameManager.ScreenEnum.MainMenu
            && GameManager.I.screenState != GameManager.ScreenEnum.Title;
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

        /// <summary>After a clear: the next-floor button, then the next floor built and running.</summary>
        void NextFloor()
        {
            Until(() => M.m_NextFloorButton[0].activeSelf);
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
            DestroyEnemies();
            Until(() => M.clearType == Maingame.ClearTypeEnum.Exit);
            Assert.Equal("出口", ItemDataBase.data[Exit.status.itemDataBaseID].itemKey);
            Player.I.transform.position = Exit.transform.position;
            Until(() => M.state == Maingame.StateEnum.ConfirmNextFloor);
            m_game.Run("click Maingame.YesNextFloor");
            NextFloor();
            Assert.Equal(1, M.floorNum);
            Assert.Contains("Cave - Floor ２", m_game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
