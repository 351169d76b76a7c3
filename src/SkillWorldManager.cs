using UnityEngine;

// The level's keeper of the powers found in the world: an unlock item hands it the power it holds
public class SkillWorldManager : MonoBehaviour
{
    public void UnlockPower(SkillWorldUnlocks power)
    {
        CrabFile.current.unlocks[power].Complete();
        // The first fork found is the one the crab throws
        if (power == SkillWorldUnlocks.BasicFork && Player.instance.forkLevel < 1)
        {
            Player.instance.forkLevel = 1;
            Player.instance.SetupForks();
        }
    }
}
