using UnityEngine;

// An enemy that spars with the player in the form of another (a TopodaSpar...)
public class Sparring : Enemy
{
    public MonoBehaviour currentSpar;
}
