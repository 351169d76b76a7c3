using UnityEngine;

public enum SkillTreeUnlocks
{
    BasicUmamiTraining = 100,
    ShellAbility = 200,
    Sheleport = 300,
    Skedaddle = 400,
    Housewarming = 500,
    UmamiTrainingA = 600,
    UmamiTrainingB = 700,
    UmamiTrainingC = 800,
    EbbAndFlow = 900,
    ElusivePrey = 1000,
    AirDodge = 1100,
    Fishing = 1200,
    Riposte = 1300,
    Aggravation = 1400,
    SelfRepair = 1500,
    Parries = 1600,
    NakedParries = 1700,
    Kintsugi = 1800,
    Skewer = 1900,
    ScrapHammer = 2000,
    WaveBreaker = 2100,
    Plunge = 2200,
    ChumInTheWater = 2300,
    Dispatch = 2400,
}
