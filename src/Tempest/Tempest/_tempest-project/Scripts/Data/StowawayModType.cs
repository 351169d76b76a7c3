/*
 * Modifier kinds, with NotSelected at -1 and the rest numbered by position from UmamiRegenRate at
 * 0. The trailing comments only note these positions. Unity stores enum fields as integers, so
 * inserting or removing a member shifts every later value and changes what saved data means.
 */
using UnityEngine;

public enum StowawayModType
{
    NotSelected = -1,
    UmamiRegenRate = 0,
    Luck, //1
    UniqueAbility, //2
    HealthVamp, //3
    DeathDefiance, //4
    HeartkelpPodStrength, //5
    ShellDamageReduction, //6
    Follower, //7
    HammerDamage, //8
    ChargeAttackDamage, //9
    FearBuildup, //10
    GunkBuildup, //11
    ScourBuildup, //12
    /// <summary>
    /// ShellAbilityDamage takes 13 by position.
    /// </summary>
    ShellAbilityDamage,
    ShellWeight,//14 
    DodgeIFrames,//15
    SeeEnemyHealth,//16 
    IsMagnetic,// 17
    FootstepTier,// 18
    SlowOnHurt, //19
    FootstoolDamage,//20 hidden
    FootstoolPoise,//21 hidden
    SandDollar,//22
    PitFallDamage,//23
    FishingDifficulty,//24
    EnemyHitChance, //25
    MicroPlasticPercent, //26
    DispatchHPRegen, //27
    DispatchUmamiRegen, //28
    isRubber, //29
    EnemySight, //30
    PoiseMulti, //31
    HypnosisBuildup, //32
    BlockedMoveSpeed, //33
    UmamiRestoredOnHurt, //34
    UmamiRestoredOnHeal, //35
    ElectrocuteOnHit, //36
    HasLanternfish, //37
    /// <summary>
    /// HasChum, BleachedBuildup and AttackSpeed fall at 38, 39 and 40.
    /// </summary>
    HasChum,
    BleachedBuildup,
    AttackSpeed,
    ATKMulti, //41
    HasFredrick, //42
    /// <summary>
    /// Max is 43 and ___LAST is 44.
    /// </summary>
    Max,
    ___LAST
}
