// Items: picked up from a dungeon floor, used, equipped, removed and dumped from the bag; bought
// at the tool shop, appraised at the appraiser, carried to and from the house store and saved.
using System.Linq;
using ProgramStart;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ItemTests : Fresh
    {
        /// <summary>
        /// Looks up an item's index in ItemDataBase.data by its key. FindIndex returns -1 for a key
        /// that is not there, so a mistyped key gives an ItemStatus with id -1 and no error at this
        /// point.
        /// </summary>
        static int Id(string key) => ItemDataBase.data.FindIndex(d => d.itemKey == key);
        /// <summary>
        /// Builds an item that is already appraised, at level 0 and not cursed. The argument order,
        /// as the other tests use it, is id, a flag, level, cursed, appraised, then uses. For
        /// example, the appraiser test flips the fifth argument to true, and the house test
        /// compares the third, fourth and fifth against lv, isCurse and isJudgement.
        /// </summary>
        static ItemStatus Judged(string key, int useNum = 0) => new ItemStatus(Id(key), false, 0, false, true, useNum);

        /// <summary>From the title into the dungeon's first floor, the player on it.</summary>
        static Game OnFloor(Game game)
        {
            // Enters the first floor from the title. The assert makes every later step start from
            // a playable floor instead of failing somewhere deep in a test.
            game.ToDungeon();
            Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
            return game;
        }

        /// <summary>Drops items at the player's feet and lets the player touch them; returns their slots.</summary>
        static int[] Drop(Game game, params ItemStatus[] items)
        {
            // SetItem returns the item's slot in ItemManager.I.itemObj. All the items land on the
            // player's position, and two frames are then run so the player touches each one and
            // any pickup takes place.
            var slots = items.Select(i => ItemManager.I.SetItem(i, Player.I.transform.position)).ToArray();
            game.Run("wait 2");
            return slots;
        }

        /// <summary>
        /// An item whose object is still active was left on the floor. A pickup deactivates the
        /// object, as the paired asserts in the first two tests show.
        /// </summary>
        static bool Lying(int slot) => ItemManager.I.itemObj[slot].gameObject.activeSelf;

        /// <summary>Opens the bag on the given row and confirms using (0) or dumping (1) it.</summary>
        static string Confirm(Game game, int row, int use)
        {
            // Opens the bag only when it is not already open, because toggling an open bag would
            // close it.
            if (Maingame.I.state != Maingame.StateEnum.Inventory) game.Run("click Inventory.ToggleInventory", "wait 1");
            // Selects the row for the detail window, then opens the confirm window in use mode (0)
            // or dump mode (1).
            game.Run("click Inventory.UpdateDetailWindow " + row, "click Inventory.OpenConfirmWindow " + use);
            // Captures the screen while the question is showing, so callers can assert on texts
            // such as "Use Rice Ball?".
            var asked = game.Run("show");
            // Confirms the choice, then runs 40 frames so the effect and its message are in place
            // before the caller looks.
            game.Run("click Inventory.CheckUseItem", "wait 40");
            return asked;
        }

        /// <summary>What the bag carries between runs, as the game saves it.</summary>
        static void SaveCarried(params ItemStatus[] items)
            => ES3.Save("posItem", JsonUtility.ToJson(new Inventory.ItemListWrapper { itemStatusList = items.ToList() }));

        /// <summary>Walks the village's shortcut to the facility and enters it.</summary>
        static void Visit(Game game, MainMenuFacility.TypeEnum facility)
        {
            // Presses the village shortcut, running 30 frames per press, until the facility button
            // shows the wanted type. After 10 presses it stops anyway, and the next line then
            // presses whatever facility is current.
            for (int i = 0; i < 10 && MainMenuFacilittyButton.I.type != facility; i++) game.Run("click MainMenu.PushShotCut false", "wait 30");
            game.Run("click MainMenuFacilittyButton.PushButton true", "wait 2");
        }

        /// <summary>
        /// A new game's bag starts with two items. The picked-up Rice Ball is appended as the third
        /// item, and its object leaves the floor.
        /// </summary>
        [Fact]
        public void AnItemDroppedAtThePlayerIsPickedUpIntoTheBag()
        {
            var game = OnFloor(Start());
            var slot = Drop(game, new ItemStatus(Id("握り飯"), false, 0, false))[0];
            Assert.False(Lying(slot));
            Assert.Equal(new[] { "苦無", "兵糧丸", "握り飯" }, Inventory.I.itemList.Select(i => ItemDataBase.data[i.itemDataBaseID].itemKey));
            var shown = game.Run("show");
            Assert.Contains("Inventory/m_itemNameText0: Rice Ball", shown);
            // The size text reads 3 of 20 in full-width digits, with a colour tag around the
            // slash.
            Assert.Contains("Inventory/m_inventoryButtonSizeText: ３<color=#FFFF80FF>／</color>２０", shown);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// Money and door keys never take a bag slot, while ordinary items fill the bag up to 20. A
        /// sub-weapon still stacks into its existing slot when the bag is full.
        /// </summary>
        [Fact]
        public void PickingUpPaysMoneyUsesKeysStacksSubWeaponsAndStopsAtAFullBag()
        {
            var game = OnFloor(Start());
            var money = Drop(game, new ItemStatus(Id("小判"), false, 0, false))[0];
            Assert.False(Lying(money));
            // The coin adds 10 to the money display instead of entering the bag.
            Assert.Contains("Inventory/m_moneyText: １０", game.Run("show"));

            Drop(game, new ItemStatus(Id("扉の鍵"), false, 0, false));
            Assert.Equal(1, Player.I.status.doorKeyNum);
            // The door key raises doorKeyNum, and the bag keeps its two starting items.
            Assert.Equal(2, Inventory.I.itemList.Count);

            Drop(game, Enumerable.Range(0, 18).Select(i => new ItemStatus(Id("握り飯"), false, 0, false)).ToArray());
            // The 2 starting items plus 18 Rice Balls fill the bag to its 20-slot limit.
            Assert.Equal(20, Inventory.I.itemList.Count);
            var left = Drop(game, new ItemStatus(Id("握り飯"), false, 0, false))[0];
            // The 21st item stays active on the floor, so the bag count does not change.
            Assert.True(Lying(left));
            Assert.Equal(20, Inventory.I.itemList.Count);

            // Even with a full bag the kunai is picked up, because it merges into the kunai
            // already in slot 0: 20 uses + 5 = 25.
            var kunai = Drop(game, new ItemStatus(Id("苦無"), false, 0, false, false, 5))[0];
            Assert.False(Lying(kunai));
            Assert.Equal(25, Inventory.I.itemList[0].useNum);
            // Thirty frames are run before the check so the sub-weapon display catches up with the
            // new count.
            Assert.Contains("Inventory/m_subWeponText: Kunai x ２５", game.Run("wait 30", "show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// With clearType KeyExit, the exit-key item only opens the exit while the player holds a
        /// door key.
        /// </summary>
        [Fact]
        public void ALockedExitStaysShutWithoutADoorKeyAndOpensWithOne()
        {
            var game = OnFloor(Start());
            // Set before the drop, so the pickup is judged under this clear type.
            Maingame.I.clearType = Maingame.ClearTypeEnum.KeyExit;
            var shut = Drop(game, new ItemStatus(Id("出口鍵"), false, 0, false))[0];
            // With no door key, touching the exit key leaves the game state as it was and leaves
            // the item on the floor.
            Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
            Assert.True(Lying(shut));

            Drop(game, new ItemStatus(Id("扉の鍵"), false, 0, false));
            var exit = Drop(game, new ItemStatus(Id("出口鍵"), false, 0, false))[0];
            // The second touch uses up the one door key. The same slot's object then becomes the
            // exit item, and the game moves on to asking about the next floor.
            Assert.Equal(0, Player.I.status.doorKeyNum);
            Assert.Equal(Id("出口"), ItemManager.I.itemObj[exit].status.itemDataBaseID);
            Assert.Equal(Maingame.StateEnum.ConfirmNextFloor, Maingame.I.state);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// The bag rows are kunai, Hyorogan, Rice Ball and Ninja Sword. Eating row 2 removes it,
        /// which moves the sword up into row 2 for the equip, unequip and dump steps that follow.
        /// </summary>
        [Fact]
        public void AnItemIsUsedEquippedRemovedAndDumped()
        {
            var game = OnFloor(Start());
            Drop(game, new ItemStatus(Id("握り飯"), false, 0, false), new ItemStatus(Id("忍者刀"), false, 0, false));
            // HP is lowered to 40 so the Rice Ball's 50 points show whole: 40 + 50 = 90.
            Player.I.status.HP = 40;
            Assert.Contains("Use Rice Ball?", Confirm(game, 2, 0));
            Assert.Equal(90, Player.I.status.HP);
            Assert.Contains("You ate the Rice Ball. HP restored.", game.Run("show"));
            Assert.Equal(3, Inventory.I.itemList.Count);

            // Attack is read before equipping, so the test can check that equipping raises it and
            // unequipping restores exactly the same value.
            var attack = Player.I.status.attack;
            Assert.Contains("Equip Ninja Sword?", Confirm(game, 2, 0));
            Assert.True(Inventory.I.itemList[2].isEquip);
            Assert.True(Player.I.status.attack > attack);
            Assert.Contains("Equipped Ninja Sword.", game.Run("show"));

            Assert.Contains("Unequip Ninja Sword?", Confirm(game, 2, 0));
            Assert.False(Inventory.I.itemList[2].isEquip);
            Assert.Equal(attack, Player.I.status.attack);

            Assert.Contains("Discard Ninja Sword?", Confirm(game, 2, 1));
            Assert.Equal(2, Inventory.I.itemList.Count);
            // The dump message is read 150 frames later, after the discard has finished.
            Assert.Contains("Discarded Ninja Sword.", game.Run("wait 150", "show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>
        /// The soul, dropped already appraised, lands in row 2 and is equipped. Using the Hyorogan
        /// in row 1 at 1 HP then restores twice its 0.3 share of HPMax. With HPMax 100, that is 1 +
        /// 30 × 2 = 61.
        /// </summary>
        [Fact]
        public void TheApothecarysSoulMakesAHyoroganStronger()
        {
            var game = OnFloor(Start());
            Drop(game, Judged("薬問屋の魂"));
            Confirm(game, 2, 0);
            Assert.True(Inventory.I.itemList[2].isEquip);
            Player.I.status.HP = 1;
            Assert.Contains("Use Hyorogan?", Confirm(game, 1, 0));
            Assert.Contains("Recovered ６ tenths of your HP.", game.Run("show"));
            Assert.Equal(1 + Mathf.FloorToInt(Player.I.status.HPMax * 0.3f) * 2, Player.I.status.HP);
        }

        [Fact]
        public void ACursedWeaponStaysOnAndOtherCharactersWeaponsDoNotGoOn()
        {
            var game = OnFloor(Start());
            // The rows become 2 Ninja Sword, 3 a cursed Uchigatana (fourth argument true), and 4
            // Shamisen.
            Drop(game, new ItemStatus(Id("忍者刀"), false, 0, false), new ItemStatus(Id("打刀"), false, 0, true), new ItemStatus(Id("三味線"), false, 0, false));
            // Equipping the Shamisen is refused and leaves it unequipped, with a message naming
            // it.
            Confirm(game, 4, 0);
            Assert.False(Inventory.I.itemList[4].isEquip);
            Assert.Contains("This character can't equip Shamisen.", game.Run("show"));

            Confirm(game, 2, 0);
            // Equipping row 3 after row 2 takes row 2's equip off, since only one of the two stays
            // on. Row 3 is cursed, so its message follows.
            Confirm(game, 3, 0);
            Assert.False(Inventory.I.itemList[2].isEquip);
            Assert.True(Inventory.I.itemList[3].isEquip);
            Assert.Contains("It's cursed!", game.Run("wait 150", "show"));

            // Both unequipping and dumping the cursed row fail: it stays equipped and the bag
            // still holds 5 items.
            Confirm(game, 3, 0);
            Confirm(game, 3, 1);
            Assert.True(Inventory.I.itemList[3].isEquip);
            Assert.Equal(5, Inventory.I.itemList.Count);
            Assert.Contains("is cursed and won't come off!", game.Run("wait 150", "show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        /// <summary>The sub-weapon key (X) steps past what the character cannot use.</summary>
        [Fact]
        public void TheSubWeaponKeySkipsOtherCharactersWeapons()
        {
            var game = OnFloor(Start());
            Drop(game, new ItemStatus(Id("三味線"), false, 0, false));
            // X is pressed twice, each press followed by two frames, so the cycle has a chance to
            // reach row 2. The Shamisen never becomes the sub-weapon.
            game.Run("x", "wait 1", "wait 1", "x", "wait 1", "wait 1");
            Assert.False(Inventory.I.itemList[2].isEquipSubwepon);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheAppraisalScrollNamesTheUnknownItemsInTheBag()
        {
            // The saved stage progress is set before Start so the game loads it. Under this
            // progress the Rice Ball's name is hidden until the scroll is read, as the
            // before-check shows.
            ES3.Save("ClearStageNum", 2);
            ES3.Save("SelectStageNum", 3);
            var game = OnFloor(Start());
            // The sword has level 2. Before appraisal it shows only an orange name, without its
            // +2.
            Drop(game, new ItemStatus(Id("握り飯"), false, 0, false), new ItemStatus(Id("鑑定の巻物"), false, 0, false), new ItemStatus(Id("忍者刀"), false, 2, false));
            var before = game.Run("click Inventory.ToggleInventory", "wait 1", "show");
            Assert.DoesNotContain("Rice Ball", before);
            Assert.Contains("m_nameText: <color=orange>Ninja Sword</color>", before);

            // Reads the scroll in row 3 (rows 0 and 1 are the starting items). That names every
            // item and uses the scroll up, so the bag goes from 5 items to 4.
            Confirm(game, 3, 0);
            var after = game.Run("click Inventory.ToggleInventory", "wait 1", "show");
            Assert.Contains("m_nameText: Rice Ball", after);
            Assert.Contains("m_nameText: Ninja Sword <color=#FF0548FF>+２</color>", after);
            Assert.Equal(4, Inventory.I.itemList.Count);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheToolShopSellsAnItemForMoney()
        {
            // Tool shop level 1 with 100 money, so the default row's price is the change in money:
            // 100 - 70 = 30.
            ES3.Save("lvToolShop", 1);
            ES3.Save("money", 100L);
            var game = Start();
            game.ToVillage();
            Visit(game, MainMenuFacility.TypeEnum.ToolShop);
            // The push buys from the shop's first row, and 90 frames let the thank-you line and
            // the counts update.
            game.Run("click Inventory.PushSendButton", "wait 90");
            var shown = game.Run("show");
            Assert.Contains("Inventory/m_moneyText: ７０", shown);
            Assert.Contains("Inventory/m_serif: Thank you kindly!", shown);
            Assert.Contains("Inventory/m_sendButtonNum0: １／２０", shown);
            // The money is saved as soon as the purchase happens. The carried list then holds just
            // the bought Hyorogan, so the village bag shows 1 of 20.
            Assert.Equal(70L, ES3.Load<long>("money"));
            Assert.Equal(Id("兵糧丸"), Inventory.I.LoadPosItem().Single().itemDataBaseID);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheToolShopPricesSubWeaponsPerUseAndStopsAtAFullBag()
        {
            // The bag holds 19 items, so one purchase fills it. The second purchase must then be
            // refused without charging.
            ES3.Save("lvToolShop", 2);
            ES3.Save("money", 80L);
            SaveCarried(Enumerable.Range(0, 19).Select(i => Judged("握り飯")).ToArray());
            var game = Start();
            game.ToVillage();
            Visit(game, MainMenuFacility.TypeEnum.ToolShop);
            // Row 1 is a sub-weapon sold with 10 uses. Money goes from 80 to 30, a price of 50 for
            // the bundle.
            game.Run("click Inventory.UpdateDetailWindow 1", "click Inventory.PushSendButton", "wait 10");
            Assert.Equal(30L, ES3.Load<long>("money"));
            Assert.Equal(10, Inventory.I.LoadPosItem().Last().useNum);

            game.Run("click Inventory.UpdateDetailWindow 0", "click Inventory.PushSendButton", "wait 90");
            // Row 0 is refused with the full-bag line. Money and the 20-item count stay as they
            // were.
            Assert.Contains("Inventory/m_serif: Your bag looks full.", game.Run("show"));
            Assert.Equal(30L, ES3.Load<long>("money"));
            Assert.Equal(20, Inventory.I.CheckPosNum());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheToolShopsLimitedItemSellsOnce()
        {
            // Shop level 5 with plenty of money, so only the one-time limit can stop the second
            // purchase of row 4.
            ES3.Save("lvToolShop", 5);
            ES3.Save("money", 100000L);
            var game = Start();
            game.ToVillage();
            Visit(game, MainMenuFacility.TypeEnum.ToolShop);
            game.Run("click Inventory.UpdateDetailWindow 4", "click Inventory.PushSendButton", "wait 10");
            var money = ES3.Load<long>("money");
            Assert.True(money < 100000L);
            // The second push of the same row meets the sold-out line. No money is taken, and the
            // bag still holds 1 item.
            game.Run("click Inventory.PushSendButton", "wait 120");
            Assert.Contains("Inventory/m_serif: Sorry, that one is sold out.", game.Run("show"));
            Assert.Equal(money, ES3.Load<long>("money"));
            Assert.Equal(1, Inventory.I.CheckPosNum());
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheAppraiserNamesAnUnknownItem()
        {
            // Appraiser level 1 with 1000 money. The carried sword is level 3, unappraised, and
            // has one skill.
            ES3.Save("lvJudgeHouse", 1);
            ES3.Save("money", 1000L);
            SaveCarried(new ItemStatus(Id("忍者刀"), false, 3, false, false, 0, ItemData.Skill.PowerUp));
            var game = Start();
            game.ToVillage();
            Visit(game, MainMenuFacility.TypeEnum.JudgeHouse);
            // Before appraisal the name is shown in yellow, without its level.
            Assert.Contains("m_detailWindowItemName: <color=yellow>Ninja Sword</color>", game.Run("show"));
            game.Run("click Inventory.PushSendButton", "wait 150");
            var shown = game.Run("show");
            Assert.Contains("m_detailWindowItemName: Ninja Sword <color=#FF0548FF>+３</color>", shown);
            Assert.Contains("Inventory/m_serif: All done. Take a good look at what you've got.", shown);
            // The appraisal costs 500 (1000 to 500). The carried list is saved with isJudgement
            // set.
            Assert.Equal(500L, ES3.Load<long>("money"));
            Assert.True(Inventory.I.LoadPosItem()[0].isJudgement);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheAppraiserRefusesOtherThingsAppraisedThingsAndShortMoney()
        {
            ES3.Save("lvJudgeHouse", 1);
            ES3.Save("money", 600L);
            // Rows 0 to 3 are an appraised Rice Ball, an appraised sword, an unappraised
            // Uchigatana and an unappraised sword. Only rows 0 to 2 are tried below.
            SaveCarried(Judged("握り飯"), Judged("忍者刀"), new ItemStatus(Id("打刀"), false, 0, false), new ItemStatus(Id("忍者刀"), false, 0, false));
            var game = Start();
            game.ToVillage();
            Visit(game, MainMenuFacility.TypeEnum.JudgeHouse);
            // Row 2's price of 1300 is above the 600 held, and it is shown in the colour code
            // #FF0548FF.
            Assert.Contains("Inventory/m_sendButtonNum2: <color=#FF0548FF>１３００</color>", game.Run("show"));
            // Each row's push must give its own refusal line, and none of them may cost money.
            foreach (var (row, serif) in new[] { (0, "I can't appraise that one."), (1, "That's already been appraised."), (2, "You're a little short on money.") })
            {
                game.Run("click Inventory.UpdateDetailWindow " + row, "click Inventory.PushSendButton", "wait 120");
                Assert.Contains("Inventory/m_serif: " + serif, game.Run("show"));
            }
            Assert.Equal(600L, ES3.Load<long>("money"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ItemsAreCarriedToAndFromTheHouseStoreAndSaved()
        {
            ES3.Save("lvHouse", 1);
            // A cursed, appraised level 3 sword with two skills, so the round trip can check that
            // every one of these fields survives saving and loading.
            var sword = new ItemStatus(Id("忍者刀"), false, 3, true, false, 0, ItemData.Skill.PowerUp, ItemData.Skill.ExpUp);
            SaveCarried(sword, Judged("握り飯"));
            var game = Start();
            game.ToVillage();
            // In the village, the bag's all-at-once button moves every carried item into the house
            // store: 0 carried, 2 stored.
            game.Run("click Inventory.ToggleInventory", "wait 2", "click Inventory.PushAllJudgeButton", "click Inventory.ToggleInventory", "wait 2");
            Assert.Equal(0, Inventory.I.CheckPosNum());
            Assert.Equal(2, Inventory.I.CheckHouseNum());

            Visit(game, MainMenuFacility.TypeEnum.House);
            // At the house, row 0 is sent back to the bag, and the bag is closed.
            game.Run("click Inventory.UpdateDetailWindow 0", "click Inventory.PushSendButton", "click Inventory.ToggleInventory", "wait 2");

            // A new Start reloads everything from the saved data. The checks below therefore pass
            // only if both lists were written out.
            game = Start();
            game.ToVillage();
            var shown = game.Run("show");
            Assert.Contains("m_posNum: １／２０", shown);
            Assert.Contains("m_houseNum: １／１０", shown);
            var back = Inventory.I.posItemList.Single();
            Assert.Equal((sword.itemDataBaseID, sword.lv, sword.isCurse, sword.isJudgement), (back.itemDataBaseID, back.lv, back.isCurse, back.isJudgement));
            Assert.Equal(sword.skill, back.skill);
            Assert.Equal(Id("握り飯"), Inventory.I.houseItemList.Single().itemDataBaseID);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
