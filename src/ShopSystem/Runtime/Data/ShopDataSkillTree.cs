/*
 * A shop kind selling the listed SkillTreeData assets; its affordable-item check hands that list
 * to StoreSaveData.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewShopData", menuName = "Game Data/Shop/ShopData (Skill Tree)")]
public class ShopDataSkillTree : ShopDataBase
{
    public List<SkillTreeData> skills;
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool HasAffordableItem()
    {
        return StoreSaveData.HasAffordableItemSkillTree(skills);
    }
}
