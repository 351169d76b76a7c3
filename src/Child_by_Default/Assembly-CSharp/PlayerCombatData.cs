using System.Collections.Generic;

// The player's combat flags that the animation events set
public class PlayerCombatData
{
    static readonly Dictionary<Player, PlayerCombatData> datas = new Dictionary<Player, PlayerCombatData>();
    public bool canEndEmote, ragdolled;

    public static PlayerCombatData GetData(Player player)
    {
        if (!datas.TryGetValue(player, out PlayerCombatData data)) datas[player] = data = new PlayerCombatData();
        return data;
    }
}
