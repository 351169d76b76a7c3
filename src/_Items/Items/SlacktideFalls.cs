using UnityEngine;

public class SlacktideFalls : Item
{
    public override void ObtainItem()
    {
        base.ObtainItem();

        menu.inventoryData.SetQuestProgress(menu.inventoryData.slacktideFallsQuestData.progressGoal, result: 4, forceCompletion: true);
    }
}
