using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The engine stand-in's loop is global, as Unity's is: each test starts from an empty world, with its own data folder
    // and so its own settings file, and the game's item master list (empty) that a file's inventory is made from.
    public abstract class LoopTest
    {
        protected LoopTest()
        {
            // Reset comes first, since it clears the world that the lines below fill.
            Engine.Reset();
            ScriptableObject.CreateInstance<InventoryMasterList>()._inventoryList = new System.Collections.Generic.List<CollectableItemData>();
            Engine.AddResource("Singletons/inventory_items", new TextAsset("{}"));
            // A new folder per test, so no test reads another's settings or save.
            Engine.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "crab-tests-" + System.Guid.NewGuid().ToString("N"));
            UserSettings.MAINPATH = Application.persistentDataPath + "/settings.dat";
            Player.isControllable = true;
        }
    }

    public class EngineLoopTests : LoopTest
    {
        [Fact]
        public void DestroyAfterTime_destroys_its_instance_after_its_time()
        {
            var prefab = Engine.NewPrefab("Splash");
            prefab.AddComponent<DestroyAfterTime>().timeToDestroy = 0.5f;

            var instance = Object.Instantiate(prefab);
            Engine.Run(20);
            Assert.True(instance != null);
            Engine.Run(20);

            // Gone between 20 and 40 frames, as its 0.5 s passes; the prefab itself is kept.
            Assert.True(instance == null);
            Assert.True(prefab != null);
        }
    }
}
