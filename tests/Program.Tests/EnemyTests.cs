/*
 * Plays enemy scenarios, each on the fresh engine and empty save folder that `Fresh` sets up. Most
 * tests enter the arena, place one enemy with `Arena.SetEnemy`, then drive frames through
 * `Run("wait n")`, `Jump` or `Until`. They check the enemy's state and HP, score, dropped items
 * and live bullets. The Mist boss test instead reaches its floor through the title, the village
 * and the stage select's debug switches. Every test ends by asserting that `PlayerLoop.Exceptions`
 * stayed empty.
 */
using System.Linq;
using ProgramStart;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class EnemyTests : Fresh
    {
        /// <summary>
        /// Searches every `Bullet` in the scene and keeps only those active in the hierarchy with
        /// the given type, so inactive bullets left in the scene are not counted.
        /// </summary>
        static Bullet[] Bullets(Bullet.TypeEnum type) =>
            Object.FindObjectsOfType<Bullet>().Where(b => b.gameObject.activeInHierarchy && b.type == type).ToArray();

        [Fact]
        public void TheEndlessBattleSpawnsItsWaves()
        {
            var game = Arena.Enter();
            game.Run("wait 600");
            var enemies = EnemyManager.I.enemyObj.Where(e => e.gameObject.activeSelf).ToList();
            Assert.True(enemies.Count >= 3);
            // The number of active enemy objects must equal `EnemyInfinity`'s own `enemyNum`, so a
            // spawn or removal that the counter misses fails here.
            Assert.Equal(EnemyInfinity.I.enemyNum, enemies.Count);
            Assert.All(enemies, e => Assert.Equal(Enemy.StateEnum.Active, e.state));
            Assert.Contains("EnemyManager/Enemy(Clone)/nameText: Lv１ ", game.Run("show"));
            // By frame 600 at least one `EnemySow0` bullet must be live.
            Assert.NotEmpty(Bullets(Bullet.TypeEnum.EnemySow0));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEnemyTakesTheAttackAndDies()
        {
            var game = Arena.Enter();
            // a spinning ninja just ahead, and a low dash into it
            var enemy = Arena.SetEnemy(EnemyStatus.TypeEnum.Fly0, 60, 10);
            Assert.Equal(10, enemy.status.HP);
            game.Jump(1, 0.2f);
            // `Until` fails if the `Die` state is not reached within 60 frames.
            game.Until(() => enemy.state == Enemy.StateEnum.Die, 60);
            Assert.Equal(0, enemy.status.HP);
            // The `Die` state comes first and deactivation later (within 200 frames); the score
            // and battle log are checked only after deactivation.
            game.Until(() => !enemy.gameObject.activeSelf, 200);
            Assert.Equal(1, EnemyInfinity.I.score);
            Assert.Equal(1, Maingame.I.battleLog.allDestroyNum);
            // A single kill drops `nextExp` from 100 to 78 (22 points), compared to three decimal
            // places.
            Assert.Equal(100 - 22, Player.I.status.nextExp, 3);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnOpenedBoxDropsItsItems()
        {
            var game = Arena.Enter();
            var box = Arena.SetEnemy(EnemyStatus.TypeEnum.Box0, 0, 60);
            game.Jump(0, 1);
            game.Until(() => box.state == Enemy.StateEnum.Die, 60);
            game.Run("wait 20");
            // Twenty frames after the box dies, exactly three items are active.
            Assert.Equal(3, ItemManager.I.itemObj.Count(i => i.gameObject.activeSelf));
            // Destroying a box leaves the battle score at 0, unlike the kill above, which scored
            // 1.
            Assert.Equal(0, EnemyInfinity.I.score);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AHangingNinjaThrowsOnlyAtAPlayerInRange()
        {
            var game = Arena.Enter();
            var far = Arena.SetEnemy(EnemyStatus.TypeEnum.Hung0, 0, 400);
            game.Run("wait 240");
            // Over 240 frames the ninja placed with 400 never shows its attack sign.
            Assert.False(far.m_attackSign.activeSelf);

            // Deactivating the first ninja leaves only the second one in play for the knife check.
            far.gameObject.SetActive(false);
            var near = Arena.SetEnemy(EnemyStatus.TypeEnum.Hung0, 100, 200);
            // The sign must appear within 200 frames and then clear within 80; the knives are
            // counted after it clears.
            game.Until(() => near.m_attackSign.activeSelf, 200);
            game.Until(() => !near.m_attackSign.activeSelf, 80);
            // three knives from its hands, 60 below where it hangs, thrown at the player
            var muzzle = (Vector2)near.transform.position + Vector2.down * 60;
            // Only knives within 20 units of the point 60 below the ninja are kept, so knives from
            // anywhere else are excluded.
            var knives = Bullets(Bullet.TypeEnum.EnemyKnife0).Where(k => Vector2.Distance(k.transform.position, muzzle) < 20).ToList();
            Assert.Equal(3, knives.Count);
            Assert.All(knives, k => Assert.Equal(AttackStatus.OwnerEnum.EnemyBullet, k.m_attack.status.owner));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheFirstBossStompsAndThrowsRocks()
        {
            var game = Arena.Enter();
            // The boss's entry in `EnemyDataBase.data`, indexed by the enum's value, must carry
            // that same type.
            Assert.Equal(EnemyStatus.TypeEnum.Boss1, EnemyDataBase.data[(int)EnemyStatus.TypeEnum.Boss1].type);
            var boss = Arena.SetEnemy(EnemyStatus.TypeEnum.Boss1, 150, 20);
            game.Until(() => Bullets(Bullet.TypeEnum.EnemyRock).Length > 0, 600);
            Assert.True(boss.status.isBoss);
            Assert.Equal(Enemy.StateEnum.Active, boss.state);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheMistBossFightsWithItsHandsAndItsFallClearsTheStage()
        {
            // the stage select's own debug switches: every stage open, then the boss floor of the Mist
            var game = Start();
            game.ToVillage();
            game.Run("click MainMenu.PushShotCut false", "wait 30", "click MainMenuFacilittyButton.PushButton true", "wait 200",
                "click StageSelect.PushStageDebug", "wait 5", "click StageSelect.PushRight", "wait 30",
                "set StageSelect.m_bossDebugToggle true", "click StageSelect.PushBossDebug", "click StageSelect.SelectStage");
            game.Until(() => GameManager.I.screenState == GameManager.ScreenEnum.Maingame && Maingame.I.state == Maingame.StateEnum.Game);
            Assert.Equal(Maingame.FloorType.BossShooter, Maingame.I.floorType);
            Assert.True(Maingame.I.m_isBossStage);
            Assert.Equal(EnemyStatus.TypeEnum.BossMoss, Maingame.I.m_boss[0].status.type);
            // "Hands" means every active enemy other than `m_boss[0]`; the counts below expect
            // exactly one `BossMossHandL` and six `BossMossHandS`.
            var hands = EnemyManager.I.enemyObj.Where(e => e.gameObject.activeSelf && e != Maingame.I.m_boss[0]).ToList();
            Assert.Equal(1, hands.Count(e => e.status.type == EnemyStatus.TypeEnum.BossMossHandL));
            Assert.Equal(6, hands.Count(e => e.status.type == EnemyStatus.TypeEnum.BossMossHandS));
            Assert.Contains("m_bossHpName: Moss Ninja", game.Run("show"));
            // as the floor scrolls the boss runs along with it, its hands keeping about it
            var bossX = Maingame.I.m_boss[0].transform.position.x;
            game.Run("wait 60");
            // After 60 frames the boss's x must have dropped by more than 100.
            Assert.True(Maingame.I.m_boss[0].transform.position.x < bossX - 100);
            // Each hand's x must lie between 0 and 600 to the right of the boss.
            Assert.All(hands, e => Assert.InRange(e.transform.position.x - Maingame.I.m_boss[0].transform.position.x, 0, 600));

            // the last boss falls (a super critical's damage): every boss reaches TrueDie, and the stage is cleared
            var boss = Maingame.I.m_boss[0];
            boss.UpdateHP(-99999999, Vector2.right, true, 2);
            // The state is checked right after the call, so `UpdateHP` must set `TrueDie`
            // synchronously.
            Assert.Equal(Enemy.StateEnum.TrueDie, boss.state);
            game.Until(() => game.Run("show").Contains("All enemies defeated!"), 600);
            game.Until(() => Maingame.I.floorNum == 16 && Maingame.I.state == Maingame.StateEnum.Event, 600);
            game.Until(() => game.Run("show").Contains("m_serifText: You made it over the Misty Pass."), 300);
            // The stage clear leaves a `clearTime0_1` key in the ES3 save.
            Assert.True(ES3.KeyExists("clearTime0_1"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ALockedBoxOpensOnlyWithAKey()
        {
            var game = Arena.Enter();
            var box = Arena.SetEnemy(EnemyStatus.TypeEnum.Box1, 60, 30);
            game.Jump(1, 0.2f);
            // Waiting until the player is grounded with zero velocity means the jump has fully
            // ended before the box's message is read.
            game.Until(() => Arena.Grounded && Player.I.rigbody.velocity == Vector2.zero);
            Assert.Contains("You need a chest key to open this.", game.Run("show"));
            Assert.Equal(Enemy.StateEnum.Active, box.state);

            // Give the player exactly one key; the check after the box opens expects it to be used
            // up (1 to 0).
            Player.I.status.boxKeyNum = 1;
            game.Jump(-1, 0.2f);
            game.Until(() => box.state == Enemy.StateEnum.Die, 60);
            Assert.Equal(0, Player.I.status.boxKeyNum);
            game.Run("wait 20");
            // The locked box drops five items, two more than the plain box above.
            Assert.Equal(5, ItemManager.I.itemObj.Count(i => i.gameObject.activeSelf));
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
