public class PointOfNoReturn : TriggerZone
{
    public UnityEngine.Transform resetPlayerPosition;
    public YesNoMenuWindow yesNoWindowPrefab;
    public CutsceneContent cutscene;

    public void ResetTrigger()
    {
        armed = true;
    }
    
    public void Proceed()
    {
        var saveBool = SaveBool.Create(ProgressData.TrashIslandProgress.EnteredTheVoid, true);
        cutscene.Begin();
    }

    public override void EnterZone()
    {   
        var saveBool = SaveBool.Create(ProgressData.TrashIslandProgress.EnteredTheVoid, true);
        if(saveBool.Get() == false)
        {
            UnityEngine.Vector3 angle = resetPlayerPosition.eulerAngles;
            angle.x = 0;
            angle.z = 0;
            resetPlayerPosition.eulerAngles = angle;

            UnityEngine.Transform player = Player.instance.transform;
            player.position = resetPlayerPosition.position;
            player.rotation = resetPlayerPosition.rotation;
            
            SaveState.Save();
            var dialogue = GameManager.instance.windowController.CreateYesNoWindow(yesNoWindowPrefab);
            dialogue.header = Text.Get("TD-PointOfNoReturn-Choice-Title");
            dialogue.middleText = Text.Get("TD-PointOfNoReturn-Choice-Body");
            dialogue.yesText = Text.Get("TD-PointOfNoReturn-Choice-YesLabel");
            dialogue.noText = Text.Get("TD-PointOfNoReturn-Choice-NoLabel");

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
