using UnityEngine;

// The footstep-poof sprite of each ground material
public class GroundMatDictionaryHolder : MonoBehaviour
{
    public Sprite[] matSprites;
}
