using UnityEngine;

// A stowaway that adds flat upgrades to the body it rides
[CreateAssetMenu(fileName = "NewBasicModifierFetcher", menuName = "Game Data/Equippables/Basic Modifier Stowaway")]
public class BasicModifierFetcher : StowawayCollectable
{
    public StowawayModifiers modifiers = new StowawayModifiers();
}
