/*
 * Loadouts are kept in one static dictionary by button index and shared by every button. Each
 * button fetches its entry in Initialize, and a click either records the worn stowaways or applies
 * them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

// A quick loadout button of the stowaway menu: empty, it saves the stowaways worn; filled, it puts them back on.
public class LoadoutButtonFlag : ButtonFlag {
    public class Loadout {
        public string loadoutName;
        public string[] stowaways;
    }
    public static Dictionary<int, Loadout> saved = new Dictionary<int, Loadout>();

    public TextMeshProUGUI nameText, subText;
    public Image container;
    public Loadout loadout;
    public int index;

    public new Button button { get { return (Button)base.button; } }

    public void Initialize(int index) {
        this.index = index;
        // With no saved entry, loadout stays null, so the first click stores a loadout instead of
        // applying one.
        saved.TryGetValue(index, out loadout);
    }

    public override void OnClick(bool ignoreSounds) {
        base.OnClick(ignoreSounds);
        if (loadout == null) {
            // The clone keeps later equipment changes out of the saved loadout. Button 0 is named
            // Loadout 1.
            loadout = saved[index] = new Loadout { loadoutName = "Loadout " + (index + 1), stowaways = (string[])CrabFile.current.inventoryData.equippedStowaways.Clone() };
            return;
        }
        PassengerMenu menu = GetComponentInParent<PassengerMenu>();
        for (int i = 0; i < loadout.stowaways.Length; i++) {
            StowawayCollectable s = InventoryData.LookupItem(loadout.stowaways[i]) as StowawayCollectable;
            menu.SetSlot(i);
            // Each entry goes into the slot with its own index. Unknown or already worn stowaways
            // are skipped.
            if (s != null && !s.GetEquipped()) menu.OnApplyStowaways(s, s.GetInventorySlot());
        }
    }
}
