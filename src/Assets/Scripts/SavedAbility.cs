using UnityEngine;

//marks an object that the save keeps as an ability of the player
public class SavedAbility : MonoBehaviour
{
}
