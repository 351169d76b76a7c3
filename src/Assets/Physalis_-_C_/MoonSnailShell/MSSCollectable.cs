/*
 * Asset naming a collectable by ID and name, with its level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewMSSCollectable", menuName = "Game Data/Levels/MSS Collectable")]
public class MSSCollectable : ScriptableObject
{
    public string ID;
    public string collectableName;
    public Level level;
}
