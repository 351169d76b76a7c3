// One contestant's time at the finish line; a bonus time is a rival snail's, not the player's
[System.Serializable]
public class RaceTime
{
    public string name;
    public float time;
    public bool bonus;

    public RaceTime(string name, float time)
    {
        this.name = name;
        this.time = time;
    }
}
