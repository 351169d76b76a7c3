using UnityEngine;

//Marks an object that the save keeps as an ability of the player
public class SavedAbility : MonoBehaviour
{
}
