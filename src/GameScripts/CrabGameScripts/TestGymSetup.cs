/*
 * Test-gym helper that picks the first loaded save slot's CrabFile. It saves that file on O and
 * when destroyed, logs the loaded save on P, and fills the fight club menu with enemy prefabs.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

public class TestGymSetup : MonoBehaviour
{
    public CrabFile activeCrabfile;
    /// <summary>
    /// Being static, it is filled once from _enemyPrefabs and then shared by every instance until
    /// scripts reload.
    /// </summary>
    public static List<Enemy> enemyPrefabs;

    [SerializeField]
    public List<Enemy> _enemyPrefabs = new List<Enemy>();

    public MenuWindow FightClubMenu;

    public DropData testData;

    public void Start()
    {
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.P)) {
            Debug.Log(SaveDataMgr.Load(GameManager.instance.saveSlot));
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            SaveDataMgr.Save(activeCrabfile, GameManager.instance.saveSlot);
            Debug.Log($"amigo {activeCrabfile.inventoryData.inventory.Count}");
        }
    }

    public void Awake()
    {
        var activeCrabfiles = PreloadSlots.slots;
        // Keeps the first non-null slot; if all slots are null, the inspector value stays.
        foreach(var cf in activeCrabfiles) {
            if(cf !=null) {
                activeCrabfile = cf;
                break;
            }
        }
    }

    public void OnDestroy()
    {
        SaveDataMgr.Save(activeCrabfile, GameManager.instance.saveSlot);
    }

    [Button("Init Enemies")]
    public void InitEnemies()
    {
        
        if(enemyPrefabs == null)
        {
            enemyPrefabs = new List<Enemy>();
            enemyPrefabs.AddRange(_enemyPrefabs);

        }
        foreach (var enemy in enemyPrefabs) {
            // Enemies already spawned are left off the menu.
            if (enemy.spawned) {
                continue;
            }
            enemy.Setup(2f);
            // Items go to DebugState's FightClubMenu, not to this component's FightClubMenu field.
            DebugState.instance.FightClubMenu.AddJoinableItem(enemy.enemyIcon, $"{enemy.label} Icon", $"This enemy is {enemy.label} and is stubborn in their ways",
                enemy.idle);
        }
    }
}
