using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ItemTests : LoopTest
    {
        // The save the title's New Game makes, held by the GameManager as CrabFile.current (the master item list is the
        // test's own, see LoopTest); the player.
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

        // in a new game from the title, a clip lying near the crab zooms to it, goes into the save's wallet and shows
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

        // an item that has no item data (named by its own display name) picked up with the interact key shows its
        // name on the HUD and is gone.
        [Fact]
        public void Item_without_item_data_picked_up_shows_its_name_on_the_HUD()
        {
            GameManager.instance = null;
            Player.instance = null;
            PassengerManager._instance = null;
            MenuTests.NewGame();
            var go = new GameObject("Key");
            go.SetActive(false);
            go.transform.position = Player.instance.transform.position + Vector3.forward;
            go.AddComponent<SphereCollider>().radius = 0.3f;
            var key = go.AddComponent<Item>();
            key.displayName = "ITEM_OLD_KEY";
            key.hasParticle = true;
            go.SetActive(true);
            Engine.Run(3);
            Engine.PressKey(KeyCode.E);
            Engine.Run(3);
            string shown = GUIManager.instance.HUD.itemNotification.smallName.text;
            BootTests.ClearSingletons();

            Assert.True(key == null);
            Assert.Equal("ITEM_OLD_KEY", shown);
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

        static T Child<T>(string name, Component parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        static ButtonFlag Answer(string name, MenuWindow window)
        {
            var flag = Child<ButtonFlag>(name, window);
            var button = flag.gameObject.AddComponent<Button>();
            flag.button = button;
            flag.label = Child<TextMeshProUGUI>("Label", flag);
            button.onClick.AddListener(flag.OnClick);
            return flag;
        }

        // a shop in a new game selects its first ware as it opens and again after each purchase; a ware bought with
        // Return on the prompt's Yes is paid for, twice in a row; a third that the clips can't cover is refused; Escape
        // then closes the shop, opening no pause menu.
        [Fact]
        public void Shop_selects_its_first_ware_and_buys_twice_in_a_row_then_refuses_when_the_clips_run_short()
        {
            GameManager.instance = null;
            Player.instance = null;
            PassengerManager._instance = null;
            MenuTests.NewGame();
            var data = ScriptableObject.CreateInstance<ShopData>();
            data.items = new List<ShopItem>();
            var cost = new Cost { clipCost = 10, itemCost = new JunkCollectable[0] };
            foreach (string name in new[] { "Kelp", "Pebble" })
            {
                data.items.Add(new ShopItem { name = name, item = Item<JunkCollectable>(name), stock = 3, costArray = new[] { cost, cost, cost } });
            }
            // A ware as its prefab holds it
            var ware = Engine.NewPrefab("Ware").AddComponent<ShopButtonFlag>();
            ware.button = ware.gameObject.AddComponent<Button>();
            ((Button)ware.button).onClick.AddListener(ware.PromptPurchase);
            ware.label = Child<TextMeshProUGUI>("Label", ware);
            ware.amountText = Child<TextMeshProUGUI>("Amount", ware);
            ware.icon = Child<Image>("Icon", ware);
            ware.costIcon = Child<CostIcon>("Cost", ware);
            ware.costIcon.gameObject.AddComponent<RectTransform>();
            ware.costIcon.breadIcon = ware.costIcon.umamiIcon = ware.costIcon.itemIcon = new GameObject("Icon");
            ware.costIcon.amountText = ware.amountText;
            // The shop's window: its list of wares and its yes/no prompt
            var shop = new GameObject("Shop");
            shop.SetActive(false);
            var window = shop.AddComponent<MenuWindow>();
            window.canvas = window.gameObject.AddComponent<Canvas>();
            var list = Child<ShopButtonList>("Buy", window);
            list._w = window;
            list.listTransform = Child<RectTransform>("Wares", list);
            list.nothingHereObject = new GameObject("NothingHere");
            list.buttonPrefab = ware;
            list.shopData = data;
            list.confirmPrompt = Child<YesNoMenuWindow>("Confirm", window);
            list.confirmPrompt.canvas = list.confirmPrompt.gameObject.AddComponent<Canvas>();
            list.confirmPrompt.Yes = Answer("Yes", list.confirmPrompt);
            list.confirmPrompt.No = Answer("No", list.confirmPrompt);
            list.confirmPrompt.SetStartingSelectedObject(list.confirmPrompt.Yes.button);
            list.confirmPrompt.gameObject.SetActive(false);
            window.startingSelectedElement = list;
            var wallet = CrabFile.current.inventoryData.wallet;
            wallet.clips = 25;

            window.OpenWindow();
            Engine.Run(2);
            var wares = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                if (i == 1)
                {
                    Engine.PressKey(KeyCode.DownArrow);
                    Engine.Run(2);
                }
                var selected = EventSystem.current.currentSelectedGameObject.GetComponent<ShopButtonFlag>();
                wares.Add(selected.collectable.displayName);
                Engine.PressKey(KeyCode.Return);
                Engine.Run(2);
                Engine.PressKey(KeyCode.Return);
                Engine.Run(2);
                Assert.Equal("Kelp", EventSystem.current.currentSelectedGameObject.GetComponent<ShopButtonFlag>().collectable.displayName);
            }

            Assert.Equal(new[] { "Kelp", "Pebble", "Kelp" }, wares);
            Assert.Equal(5, wallet.clips);
            Assert.Equal(1, CrabFile.current.inventoryData.GetAmount("Kelp"));
            Assert.Equal(1, CrabFile.current.inventoryData.GetAmount("Pebble"));
            Assert.True(list.invalidPurchaseCheckFlag);
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(2);
            Assert.False(window.windowActive);
            Assert.False(GUIManager.instance.pauseMenu.windowActive);
        }

        // the blacksmith holds nothing to upgrade before the crab has a fork; once it has one and the clips, the
        // upgrade takes the start's crab to fork level 2, its view showing the next fork.
        [Fact]
        public void Blacksmith_has_nothing_to_upgrade_without_a_fork_then_upgrades_it_to_level_2()
        {
            GameManager.instance = null;
            Player.instance = null;
            PassengerManager._instance = null;
            var crab = MenuTests.NewGame();
            var smith = new GameObject("Blacksmith").AddComponent<NPC_Blacksmith>();
            smith.upgradeCosts = new[] { new Cost { clipCost = 10, itemCost = new JunkCollectable[0] } };
            var menu = Engine.NewPrefab("BlacksmithMenu").AddComponent<Menu_Blacksmith>();
            menu.canvas = menu.gameObject.AddComponent<Canvas>();
            menu.replacement = new GameObject("Replacement");
            menu.forkPurchase = Child<Button>("ForkPurchase", menu).gameObject;
            menu.forkPurchase.GetComponent<Button>().onClick.AddListener(menu.BuyForkUpgrade);
            menu.SetStartingSelectedObject(menu.forkPurchase.GetComponent<Button>());
            smith.menuPrefab = menu;
            Assert.False(smith.isHoldingUpgradeable);

            Object.FindObjectOfType<SkillWorldManager>().UnlockPower(SkillWorldUnlocks.BasicFork);
            CrabFile.current.inventoryData.wallet.clips = 15;
            smith.OpenMenu();
            Engine.Run(2);
            Assert.Equal("ForkPurchase", EventSystem.current.currentSelectedGameObject.name);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(40);

            Assert.Equal(2, crab.forkLevel);
            Assert.Equal(2, CrabFile.current.inventoryData.stats.forkTier);
            Assert.Equal(5, CrabFile.current.inventoryData.wallet.clips);
            Assert.Same(crab.pv.forkMats[1], crab.pv.forkMR.sharedMaterial);
        }

        // selling pays the item's sale price per item sold, never more items than are owned.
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

        // buying a skill spends skill points and unlocks it in the save's UnlockableData.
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

        // from the pause menu's Status tab, Return on the first stowaway slot opens the stowaways' menu on the held
        // ones; Return on one wears it through its button (its mods count), one past the weight limit is refused; I closes
        // the menu and the slot and the ATK text show the worn one. Each new crab after a death counts it once. Saved, it
        // is worn again after Continue; Return on it takes it off and its attack with it.
        [Fact]
        public void Stowaway_worn_from_the_status_tabs_menu_within_the_weight_limit_counts_its_stats()
        {
            var light = Limpet();
            var heavy = Item<StowawayCollectable>("Barnacle");
            heavy.weight = GameDataStorage.stowawayWeightMax;
            heavy.modList = new StowawayMod[0];
            heavy.stats = new StatBlock.GameStat[0];
            Engine.PressKey(KeyCode.Return);
            Engine.Run(120);
            CrabFile.current.inventoryData.AdjustAmount(light, 1);
            CrabFile.current.inventoryData.AdjustAmount(heavy, 1);
            var status = (StatusPanel)GUIManager.instance.pauseMenu.tabs[0];
            var worn = PassengerManager.instance.activeStowaways;

            foreach (var key in new[] { KeyCode.Escape, KeyCode.Escape, KeyCode.Return, KeyCode.Return })
            {
                Engine.PressKey(key);
                Engine.Run(3);
            }
            Assert.Same(light, worn[0]);
            Assert.Equal(2f, PassengerManager.instance.totalStowawayMods.GetStowawayModValue(StowawayModType.Luck));
            Engine.PressKey(KeyCode.DownArrow);
            Engine.Run(1);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(3);
            Assert.DoesNotContain(heavy, worn);
            Engine.PressKey(KeyCode.I);
            Engine.Run(3);
            Assert.Equal("2", status.atkText.text);
            Assert.Equal(light.GetLocalizedName(), status.passengerSlots[0].label.text);
            for (int death = 0; death < 2; death++)
            {
                var before = Player.instance;
                before.TakeDamage(1000f);
                Engine.Run(60);
                Assert.NotSame(before, Player.instance);
                Assert.Equal(7, Player.instance.atk);
            }
            SaveDataMgr.SaveGameData();

            var dataPath = Engine.PersistentDataPath;
            Engine.Reset();
            Engine.PersistentDataPath = dataPath;
            light = Limpet();
            Engine.PressKey(KeyCode.DownArrow);
            Engine.Run(2);
            Engine.PressKey(KeyCode.Return);
            Engine.Run(240);
            worn = PassengerManager.instance.activeStowaways;
            Assert.Same(light, worn[0]);
            Assert.Equal(7, Player.instance.atk);
            foreach (var key in new[] { KeyCode.Escape, KeyCode.Escape, KeyCode.Return, KeyCode.Return })
            {
                Engine.PressKey(key);
                Engine.Run(3);
            }
            Assert.DoesNotContain(light, worn);
            Assert.Equal(0, Player.instance.atk);
        }

        // a worn stowaway that brings chum, among more than four held, sets a chum fish swimming round the crab.
        [Fact]
        public void CheckFriends_with_a_chum_stowaway_worn_spawns_a_chum_fish()
        {
            var passengers = PassengerManager._instance;
            var remora = Item<StowawayCollectable>("Remora");
            remora.modList = new[] { new StowawayMod { stowawayModType = StowawayModType.HasChum, modValue = 1f } };
            passengers.activeStowaways = new List<StowawayCollectable> { remora, null, null, null, null };
            passengers.chums.Add(Engine.NewPrefab("Chum"));
            passengers.spawnedFish = new GameObject[0];

            passengers.CheckFriends();
            Engine.Run(3);

            Assert.Single(passengers.spawnedFish);
        }

        // The start's title, with a light stowaway of attack 7 in its master list
        StowawayCollectable Limpet()
        {
            MenuTests.ClearSingletons();
            PassengerManager._instance = null;
            MenuTests.Title();
            var light = Item<StowawayCollectable>("Limpet");
            light.weight = 1;
            light.modList = new[] { new StowawayMod { stowawayModType = StowawayModType.Luck, modValue = 2f } };
            light.stats = new[] { new StatBlock.GameStat(StatBlock.TYPE.PERSONAL, StatBlock.STAT.ATTACK, level: 7) };
            return light;
        }
    }
}
