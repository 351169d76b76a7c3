using System;

// What the "new item" popup of a collectable shows, and when it may open and close
[Serializable]
public class POPUPCollectableData
{
    [Serializable]
    public class PopupCondition
    {
        public bool duringCutscene;

        public bool Blocks()
        {
            return duringCutscene && Player.instance != null && Player.instance.inCutscene;
        }
    }

    public string friendlyName;
    public PopupCondition blockPopupCutscene = new PopupCondition();
    public PopupCondition blockCloseCondition = new PopupCondition();
    public bool playerCanInteractDuringPopup = true;
}
