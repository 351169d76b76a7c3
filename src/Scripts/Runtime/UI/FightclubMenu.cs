using UnityEngine;

// The fight club's window: its list shows the encounters, the chosen one is fought in the club's encounter.
public class FightclubMenu : MenuWindow
{
    public Encounter encounter;
    public EncounterData selected;

    public void Select(EncounterData data)
    {
        selected = data;
    }

    public void StartFight(EncounterData data)
    {
        Select(data);
        Close();
        encounter.encounter = data;
        encounter.SpawnHere();
    }
}
