using System.Linq;

// The game progress tags the player has reached, kept in the save's progress
public class GameProgressTracker
{
    public bool AlreadyHasTag(Entity.GameProgressTags tag)
    {
        return ProgressManager.Instance.CheckProgress(tag.ToString());
    }

    public void AddGameProgressTag(Entity.GameProgressTags tag)
    {
        ProgressManager.Instance.SetProgress(tag.ToString());
    }
}

public static class Entities
{
    public static bool AllHaveTag(params Entity.GameProgressTags[] tags)
    {
        return tags.All(Player.instance.progressTracker.AlreadyHasTag);
    }
}
