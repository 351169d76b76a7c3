/*
 * A stat row in a level panel. While enabled, it subscribes OnResults to SwitchFlag. It builds its
 * localized label key from its stat type and forwards selection of the row to its left or right
 * button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class LevelUpCounter : MonoBehaviour
{
    public LevelPanel levelPanel;
    public ButtonFlag leftButton;
    public ButtonFlag rightButton;
    public TextMeshProUGUI amount;
    public StatBlock.StatType statType;

    public void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means only enabled rows receive results.
        SwitchFlag.Subscribe(this.OnResults);
    }

    public void OnDisable()
    {
        SwitchFlag.UnSubscribe(this.OnResults);
    }

    public void SetThumbnail()
    {
        // The enum member name is upper-cased and appended, so a member named Speed would give
        // CRAB_PAGE_SPEED.
        this.GetComponent<LocalizedText>().localizationKey = "CRAB_PAGE_" + this.statType.ToString().ToUpper();
    }

    public void LeftSelected()
    {
        // Skipped while the event system is already in the middle of a selection, which avoids a
        // nested select; the button's OnSelect receives null event data.
        if (!EventSystem.current.alreadySelecting)
            this.leftButton.OnSelect(null);
    }

    public void RightSelected()
    {
        if (!EventSystem.current.alreadySelecting)
            this.rightButton.OnSelect(null);
    }

}
