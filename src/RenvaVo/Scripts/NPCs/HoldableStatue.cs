using System.Collections;
using UnityEngine;

// A seal statue holding a shell spell: activating it hands the spell to the player and the statue crumbles.
public class HoldableStatue : MonoBehaviour
{
    public Player.SpellType spell;
    public float activateTime = 1f;

    public IEnumerator ActivateContainedStatue()
    {
        gameObject.SetActive(true);
        yield return new WaitForSeconds(activateTime);
        if ((uint)spell > Player.instance.manifestDendrite)
            Player.instance.manifestDendrite = (uint)spell;
        SaveDataMgr.SaveGameData();
        Destroy(gameObject);
    }
}
