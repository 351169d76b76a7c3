using UnityEngine;

// Places a seal statue of a shell spell in the world.
public class ShellStatueSpell
{
    public Player.SpellType spell;
    public Vector3 position;

    public ShellStatueSpell(Player.SpellType spell, Vector3 position)
    {
        this.spell = spell;
        this.position = position;
    }

    public HoldableStatue SpawnSealStatue()
    {
        var statue = new GameObject("SealStatue_" + spell).AddComponent<HoldableStatue>();
        statue.transform.position = position;
        statue.spell = spell;
        return statue;
    }
}
