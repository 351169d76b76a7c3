/*
 * Shopkeeper NPC whose only working logic is SeenOtherShops, which checks visits to other shop
 * scenes; its other members have empty bodies.
 */
using System.IO;
using UnityEngine;
using DG.Tweening;
using static Settings;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;


public class NPC_Prawnathan : NPC_Shopkeeper
{
    public bool nonShopkeepVariant;
    [Required] public MenuWindow menuPrefab;
    [Required] public CutsceneContent trashDayCutscene;
    public List<string> prerequisiteShopScenes;

    /// <summary>
    /// Awake, OnDestroy and Start are overridden without calling the base, so the NPC versions
    /// never run for this class.
    /// </summary>
    public override void Awake()
    {
    }

    public override void OnDestroy()
    {
    }

    public bool SeenOtherShops()
    {
        bool result = false;

        // An empty prerequisite list counts as already satisfied.
        if (prerequisiteShopScenes.Count == 0)
            return true;

        foreach (string sourceScenePath in prerequisiteShopScenes)
        {
            // A path such as "Assets/Scenes/Reef.unity" reduces to the scene name "Reef".
            string sceneName = Path.GetFileNameWithoutExtension(sourceScenePath);

            // With no visited-area table the answer is false, even if an earlier entry matched.
            if (PROGLocationManager.visitedAreas == null)
                return false;

            if (!PROGLocationManager.GetAreaVisited(sceneName))
                continue;

            // One visited prerequisite is enough, but this NPC's own scene never counts toward it.
            if (PROGLocationManager.GetAreaVisited(sceneName) && sceneName != gameObject.scene.name)
                result = true;
        }

        return result;
    }

    public void TestPhase()
    {
    }

    [ContextMenu("Debug Cutscene")]
    public void DebugCutscene()
    {
    }

    public IEnumerator NextPhaseRoutine()
    {
        yield break;
    }

    public void TriggerNextPhase()
    {
    }

    public override void Start()
    {
    }

    public void OpenMenu()
    {
    }

    public override void Interact()
    {
    }

    public IEnumerator TrashDayRoutine()
    {
        yield break;
    }

    public IEnumerator OpenShopRoutine()
    {
        yield break;
    }
}
