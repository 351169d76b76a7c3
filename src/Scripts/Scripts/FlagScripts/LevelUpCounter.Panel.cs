using TMPro;
using UnityEngine.UI;

public partial class LevelUpCounter
{
    // The levels this counter's stat holds, the level-up it shows, and its character's colour and icon
    public int level;
    public int levelUpID;
    public bool hasThumbnail;
    public TextMeshProUGUI counter;
    public Graphic charColor;
    public Image icon;
    public LocalizedText levelPrestigeHeader;

    // Shows the levels to buy, and the level the stat reaches with them
    public void SetCount(int count, int reached = -1)
    {
        amount.text = count.ToString();
        if (reached >= 0)
            counter.text = reached.ToString();
    }

    // A switch changed: the counter shows the levels its panel is buying of it
    public void OnResults()
    {
        int slot = System.Array.IndexOf(levelPanel.counters, this);
        if (slot >= 0) amount.text = levelPanel.buyArray[slot].ToString();
    }
}
