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
}
