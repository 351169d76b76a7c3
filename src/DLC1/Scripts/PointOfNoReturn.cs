/// <summary>
/// A trigger zone that, while the EnteredTheVoid progress flag is still locked, puts the player
/// back at resetPlayerPosition, saves, and opens a yes/no dialogue. Yes starts the cutscene through
/// Proceed; no clears entered through ResetTrigger so the zone can fire again.
/// </summary>
public class PointOfNoReturn : TriggerZone
{
    public UnityEngine.Transform resetPlayerPosition;
    public YesNoMenuWindow yesNoWindowPrefab;
    public CutsceneContent cutscene;

    public void ResetTrigger()
    {
        entered = false;
    }
    
    public void Proceed()
    {
        var saveBool = SaveDataMgr.data[ProgressData.TrashIslandProgress.EnteredTheVoid];
        cutscene.StartPlayRoutine();
    }

    public override void EnterZone()
    {   
        var saveBool = SaveDataMgr.data[ProgressData.TrashIslandProgress.EnteredTheVoid];
        // Once the flag is unlocked, entering does nothing.
        if(saveBool.unlocked == false)
        {
            UnityEngine.Vector3 angle = resetPlayerPosition.eulerAngles;
            // Pitch and roll are zeroed on the marker itself, so the player is placed upright
            // facing only its yaw.
            angle.x = 0;
            angle.z = 0;
            resetPlayerPosition.eulerAngles = angle;

            UnityEngine.Transform player = Player.instance.transform;
            player.position = resetPlayerPosition.position;
            player.rotation = resetPlayerPosition.rotation;
            
            SaveState.Save();
            var dialogue = (YesNoMenuWindow)GameManager.instance.menuWindowManager.SpawnWindow(yesNoWindowPrefab);
            dialogue.header = GemLocalization.GetAndReplace("TD-PointOfNoReturn-Choice-Title");
            dialogue.middleText = GemLocalization.GetAndReplace("TD-PointOfNoReturn-Choice-Body");
            dialogue.yesText = GemLocalization.GetAndReplace("TD-PointOfNoReturn-Choice-YesLabel");
            dialogue.noText = GemLocalization.GetAndReplace("TD-PointOfNoReturn-Choice-NoLabel");

            dialogue.OnComplete += dialogue => 
            {
                if (dialogue.choice)
                {
                    Proceed();
                }
                else
                {
                    ResetTrigger();
                }
            };
        }
    }
}
