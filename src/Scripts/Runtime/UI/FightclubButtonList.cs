using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using NaughtyAttributes;

public class FightclubButtonList : PagedButtonList
{
    public List<EncounterData> encounterDatas;

    public NPC_FightClub npc;

    public Encounter testGymEncounter;

    public override void Initialize()
    {
        SpawnCapsules();
    }

    public override void SpawnCapsules()
    {
        InitializeCapsules();
    }
}
