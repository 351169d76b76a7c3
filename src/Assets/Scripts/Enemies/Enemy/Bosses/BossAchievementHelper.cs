/*
 * Holds an achievement ID picked from a dropdown, together with a killable entity's save state.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

public partial class BossAchievmentHelper : MonoBehaviour
{
    [Dropdown("GetIDs")]
    public string achievementID;

    public SaveStateKillableEntity saveState;
}
