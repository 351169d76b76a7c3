using UnityEngine;

public enum Adaptation
{
    Tripwire,
    DirectedTar,
    HardPlates,
    CrippleWeb,
    SpeedBubbles,
    HedgeHop,
    LongJump
}

public class AdaptationCollectable : CollectableItemData
{
    public Adaptation baseData;
    public int scrapCost; // -1: not for sale, hidden in the tech menu until learned
    public TechButton techButtonPrefab;

    // the tech menu's button for this adaptation, under the given panel
    public TechButton SpawnTechButton(Transform panel)
    {
        TechButton b = Object.Instantiate(techButtonPrefab, panel);
        b.Initialize(this);
        return b;
    }
}
