using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

public class TestGymSetup : MonoBehaviour
{
    public CrabFile activeCrabfile;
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
            Debug.Log(activeCrabfile.OpenCrabfile("Krill"));
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            Debug.Log(activeCrabfile.WriteCrabfile());
            Debug.Log($"amigo {activeCrabfile.progressData.itemIds.Count}");
        }
    }

    public void Awake()
    {
        var activeCrabfiles = PreloadSlots.slots;
        foreach(var cf in activeCrabfiles) {
            if(cf !=null) {
                activeCrabfile = cf;
                break;
            }
        }
    }

    public void OnDestroy()
    {
        activeCrabfile.WriteCrabfile();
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
            if (enemy.spawned) {
                continue;
            }
            enemy.Setup(2f);
            DebugState.instance.FightClubMenu.AddJoinableItem(enemy.enemyIcon, $"{enemy.enemyName} Icon", $"This enemy is {enemy.enemyName} and is stubborn in their ways",
                enemy.idle);
        }
    }
}
