using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ItemTests : LoopTest
    {
        // The save the title's New Game makes, held by the GameManager as CrabFile.current; the master item list; the player.
        readonly CrabFile file;
        readonly InventoryData inv;
        readonly Player player;

        public ItemTests()
        {
            var gm = new GameObject("GameManager");
            gm.SetActive(false);
            GameManager.instance = gm.AddComponent<GameManager>();
            file = ScriptableObject.CreateInstance<CrabFile>();
            file.NewGameInitial();
            GameManager.instance.activeCrabfile = file;
            inv = file.inventoryData;
            Engine.AddResource("Singletons/inventory_items", new TextAsset("{}"));
            InventoryMasterList.instance = ScriptableObject.CreateInstance<InventoryMasterList>();
            InventoryMasterList.instance._inventoryList = new List<CollectableItemData>();
            player = new GameObject("Player").AddComponent<Player>();
            PassengerManager._instance = new GameObject("PassengerManager").AddComponent<PassengerManager>();
        }

        T Item<T>(string name, int max = 9, int salePrice = 0) where T : CollectableItemData
        {
            var item = ScriptableObject.CreateInstance<T>();
            item.name = item.displayName = name;
            item.max = max;
            item.clipSaleCost = salePrice;
            item.showStopperType = CollectableItemData.ShowStopperType.Never;
            InventoryMasterList.instance._inventoryList.Add(item);
            return item;
        }

        static T Flag<T>() where T : ListedButtonFlag
        {
            var go = new GameObject("Flag");
            var flag = go.AddComponent<T>();
            flag.amountText = new GameObject("Amount").AddComponent<TMPro.TextMeshProUGUI>();
            return flag;
        }

        // J13: in a new game from the title, a clip lying near the crab zooms to it, goes into the save's wallet and shows
        // on the HUD's clip counter.
        [Fact]
        public void Clip_collected_in_a_new_game_goes_to_the_wallet_and_shows_on_the_HUD()
        {
            GameManager.instance = null;
            Player.instance = null;
            PassengerManager._instance = null;
            MenuTests.NewGame();
            // The HUD's counters, which the start's HUD does not hold yet
            var hud = GUIManager.instance.HUD;
            hud.clipsText = new GameObject("Clips").AddComponent<TMPro.TextMeshProUGUI>();
            hud.clipsCounterRect = new GameObject("ClipsCounter").AddComponent<RectTransform>();
            hud.umamiCrystalText = new GameObject("Umami").AddComponent<TMPro.TextMeshProUGUI>();
            hud.umamiCounterRect = new GameObject("UmamiCounter").AddComponent<RectTransform>();
            hud.umamiChargeHolder = new GameObject("UmamiCharge");
            var go = new GameObject("Clip");
            go.transform.position = Player.instance.transform.position + new Vector3(0f, 0f, 1.5f);
            go.AddComponent<Rigidbody>().useGravity = false;
            var clip = go.AddComponent<CurrencyCollectable>();
            clip.currencyType = InventoryData.CURRENCY.Clips;
            clip.amount = 5;

            Engine.Run(60);
            var wallet = CrabFile.current.inventoryData.wallet;
            BootTests.ClearSingletons();

            Assert.True(clip == null);
            Assert.Equal(5, wallet.clips);
            Assert.Equal("5", hud.clipsText.text);
        }

        [Fact]
        public void InventoryData_AdjustAmount_caps_an_item_at_its_max_and_ignores_unknown_items()
        {
            var junk = Item<JunkCollectable>("Bottlecap", max: 3);
            inv.AdjustAmount(junk, 2);
            inv.AdjustAmount(junk.displayName, 5);
            Assert.Equal(3, inv.GetAmount(junk));

            int slots = inv.inventory.Count;
            inv.AdjustAmount("Not an item", 1);
            Assert.Equal(slots, inv.inventory.Count);
        }

        ShopButtonFlag ShopFlag(CollectableItemData item, int clipCost)
        {
            var flag = Flag<ShopButtonFlag>();
            flag.shop = new GameObject("Shop").AddComponent<ShopButtonList>();
            flag.shop.shopData = ScriptableObject.CreateInstance<ShopData>();
            flag.shop.listTransform = flag.shop.transform;
            flag.shopItemData = new ShopItem { name = item.displayName, item = item, stock = 1, costArray = new[] { new Cost { clipCost = clipCost, itemCost = new JunkCollectable[0] } } };
            flag.collectable = item;
            flag.item = new InventoryData.InventorySlot(item);
            return flag;
        }

        // J14: buying at a shop takes the item's cost from the wallet and gives the item.
        [Fact]
        public void ShopButtonFlag_TryPurchase_takes_the_cost_and_gives_the_item()
        {
            var kelp = Item<JunkCollectable>("Kelp");
            var flag = ShopFlag(kelp, 30);
            inv.wallet.clips = 50;

            flag.TryPurchase();

            Assert.Equal(20, inv.wallet.clips);
            Assert.Equal(1, inv.GetAmount(kelp));
            Assert.False(flag.shop.invalidPurchaseCheckFlag);
        }

        [Fact]
        public void ShopButtonFlag_TryPurchase_refuses_when_the_wallet_is_short()
        {
            var kelp = Item<JunkCollectable>("Kelp");
            var flag = ShopFlag(kelp, 30);
            new GameObject("CrabMenu").AddComponent<CrabMenu>();
            inv.wallet.clips = 29;

            flag.TryPurchase();

            Assert.Equal(29, inv.wallet.clips);
            Assert.True(inv.GetAmount(kelp) <= 0);
            Assert.True(flag.shop.invalidPurchaseCheckFlag);
        }

        // J14: selling pays the item's sale price per item sold, never more items than are owned.
        [Fact]
        public void SellButtonFlag_sells_at_most_what_is_owned_for_its_price()
        {
            var pearl = Item<JunkCollectable>("Pearl", salePrice: 7);
            inv.AdjustAmount(pearl, 2);
            var flag = Flag<SellButtonFlag>();
            flag.collectable = pearl;
            flag.shop = new GameObject("Shop").AddComponent<SellButtonList>();
            inv.wallet.clips = 0;

            flag.TrySale(5);

            Assert.Equal(14, inv.wallet.clips);
            Assert.Equal(0, inv.GetAmount(pearl));
            new GameObject("CrabMenu").AddComponent<CrabMenu>();
            flag.TrySellAll();
            Assert.Equal(14, inv.wallet.clips);
            Assert.True(flag.shop.invalidSaleCheckFlag);
        }

        // J15: buying a skill spends skill points and unlocks it in the save's UnlockableData.
        [Fact]
        public void SkillTreeData_TryPurchase_unlocks_the_skill_and_spends_its_points()
        {
            var skill = ScriptableObject.CreateInstance<SkillTreeData>();
            skill.skill = SkillTreeUnlocks.AirDodge;
            skill.cost = 2;
            StatManager.instance.atShop = false;
            file.SetInt(StatManager.INT_NEYMPOINTS, 3);

            Assert.True(skill.TryPurchase());

            Assert.True(SkillTreeUnlocks.AirDodge.IsUnlocked());
            Assert.Equal(1, StatManager.instance.statNeymPoints);
            Assert.False(skill.TryPurchase());
            Assert.Equal(1, StatManager.instance.statNeymPoints);
        }

        // J12: a stowaway equipped into a slot is held and its modifiers count; one over the weight limit is refused.
        [Fact]
        public void PassengerManager_equips_within_the_weight_limit_and_sums_its_mods()
        {
            var pm = PassengerManager.instance;
            pm.activeStowaways = new List<StowawayCollectable> { null, null };
            pm.totalStatModifiers = new StatBlock.GameStat[0];
            var light = Item<StowawayCollectable>("Limpet");
            light.weight = GameDataStorage.stowawayWeightMax;
            light.modList = new[] { new StowawayMod { stowawayModType = StowawayModType.Luck, modValue = 2f } };
            light.stats = new StatBlock.GameStat[0];
            var heavy = Item<StowawayCollectable>("Barnacle");
            heavy.weight = 2;

            pm.EquipPassenger(light, 0, false);
            Assert.Same(light, pm.activeStowaways[0]);
            Assert.True(light.is_holding);
            Assert.Equal(2f, pm.totalStowawayMods.GetStowawayModValue(StowawayModType.Luck));

            pm.EquipPassenger(heavy, 1, false);
            Assert.Null(pm.activeStowaways[1]);
        }
    }
}
