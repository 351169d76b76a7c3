/*
 * Fills a paged button list with one FightClubButtonFlag per EncounterData. Initialize and
 * SpawnCapsules both lead to InitializeCapsules, which clones the prefab under listTransform,
 * passes this list and the data to each clone, and records its Selectable for paging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using NaughtyAttributes;
using UnityEngine.UI;

public class FightclubButtonList : PagedButtonList
{
    public List<EncounterData> encounterDatas;

    public NPC_FightClub npc;

    public Encounter testGymEncounter;

    public FightclubMenu fightclubMenu;

    public override void Initialize()
    {
        SpawnCapsules();
    }

    public override void SpawnCapsules()
    {
        InitializeCapsules();
    }

    // One button for each encounter the club offers
    public void InitializeCapsules()
    {
        // Each call appends to listElements without clearing it; the nothing-here object shows
        // only for an empty encounterDatas.
        foreach (EncounterData data in encounterDatas)
        {
            FightClubButtonFlag flag = Instantiate(buttonPrefab.gameObject, listTransform).GetComponent<FightClubButtonFlag>();
            flag.Initialize(this, data);
            flag.gameObject.SetActive(true);
            listElements.Add(flag.GetComponent<Selectable>());
        }
        nothingHereObject.SetActive(encounterDatas.Count == 0);
    }
}
