/*
 * Fills a shop list with one button for each adaptation that has a scrap price, shows the chosen
 * one's name and localized description in the buyout panel, and equips or unequips a bought
 * adaptation in the inventory's first umami slot. The shop panel comes back whenever the confirm
 * prompt completes.
 */
using UnityEngine;

public class AdaptationShopButtonList : ShopButtonList
{
	public TopodaMenu menu;
	public GameObject parent; // The shop's panel, hidden while a purchase is confirmed

	public InventoryData inventory { get { return CrabFile.current.inventoryData; } }

	void Start()
	{
		// Subscribed once at start; the prompt's result is ignored, so any completion re-shows the
		// panel.
		confirmPrompt.OnComplete += w => parent.SetActive(true);
	}

	// A button per adaptation for sale
	public override void SpawnCapsules()
	{
		foreach (AdaptationCollectable adaptation in DataLookup.adaptationCollectables)
		{
			// A scrapCost of -1 marks an adaptation as not sold, so it gets no button.
			if (adaptation == null || adaptation.scrapCost == -1)
				continue;
			AdaptationButtonFlag flag = Instantiate(buttonPrefab.gameObject, listTransform).GetComponent<AdaptationButtonFlag>();
			flag.Initialize(adaptation, this);
			listElements.Add(flag.button);
		}
	}

	public void SelectAdaptationButtonFlag(AdaptationButtonFlag button)
	{
		buyoutName.text = button.label.text;
		buyoutDescription.text = button.adaptationData.GetLocalizedDesc();
	}

	// A bought adaptation goes into the first umami slot
	public void EquipShellAdaptation(AdaptationButtonFlag button, bool equip)
	{
		// Unequipping clears the slot only if it holds this adaptation, so a different equipped
		// one is kept; the umami tech is set up again either way.
		if (equip) inventory.equippedUmamiAttackA = button.adaptationData.displayName;
		else if (inventory.equippedUmamiAttackA == button.adaptationData.displayName) inventory.equippedUmamiAttackA = "";
		inventory.SetupEquippedUmamiTech();
	}
}
