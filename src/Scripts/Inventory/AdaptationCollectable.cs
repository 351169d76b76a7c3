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
    public string upgradedName; // The name shown once the base adaptation is bought
    public bool gotInShop, exposed;

    // The level bought so far: its inventory slot's amount
    public int levelToPurchase
    {
        get
        {
            return GetInventorySlot()?.amount ?? 0;
        }
        set
        {
            GetInventorySlot().amount = value;
        }
    }

    // Seen in Topoda's shop: known from now on
    public void GainIndefiniteExposure()
    {
        exposed = true;
    }

    // A level was bought: each adaptation shows it its own way; this one counts as obtained
    public virtual void RepresentLevelGained()
    {
        GetInventorySlot().hasBeenAcquired = true;
        Obtain();
    }

    // The tech menu's button for this adaptation, under the given panel
    public TechButton SpawnTechButton(Transform panel)
    {
        TechButton b = Object.Instantiate(Resources.Load<TechButton>("UI/TechButton"), panel);
        b.Initialize(this);
        return b;
    }
}
