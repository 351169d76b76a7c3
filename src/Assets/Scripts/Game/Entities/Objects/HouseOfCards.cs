/*
 * A house of kinematic card bodies that collapses once. This happens when the player's hurtbox
 * enters the trigger while the assigned hb is lethal, the knight shell is worn, and the player is
 * attacking and not crouching. The eligible cards then become falling rigidbodies with their
 * collider and sound locator on, the hidden item is shown, and the attack is cancelled.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class HouseOfCards : Entity
{
    public Rigidbody[] cards;
    public float cameraShake = 0.5f;
    public Hurtbox hb;
    public Rigidbody item;

    public bool fallen = false;

    public override bool NeedsUpdate
    {
        get { return !fallen; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        // Once fallen, further triggers are ignored and NeedsUpdate reports false.
        if (fallen) return;

        if(other.TryGetComponent<Hurtbox>(out Hurtbox hurtbox))
        {
            if(hb.data.lethal && LevelManager.instance.shellManager.currentShellType == ShellClass.DefaultShellVariables.itemTypes.KNIGHT
                && hurtbox.rootEntity.GetType() == typeof(Player) && Player.instance.attacking && !Player.instance.crouching)
            {
                foreach(Rigidbody card in cards)
                {
                    if(card.TryGetComponent(out SetSpawnPoint checker))
                    {
                        if (checker.state == false) continue; // don't do this for cards that have pending pieces on them
                    }

                    card.useGravity = true;
                    card.isKinematic = false;
                    card.GetComponent<MeshCollider>().enabled = true;
                    card.GetComponent<FMODLocator>().enabled = true;
                    // Detached so that each card falls in world space and is no longer moved with
                    // the house.
                    card.transform.SetParent(null);
                    Destroy(card.GetComponent<SetSpawnPoint>());
                }
                fallen = true;

                item.gameObject.SetActive(true);

                Player.instance._attacking = false;

                // Only the shake and the sounds depend on loading; the collapse and the item still
                // happen during a load.
                if(!LevelManager.instance.isLoading)
                {
                    CameraController.instance.AddCameraShake(cameraShake);
                    PlayerSFXManager.instance.PlaySfx(hitType.AIRHIT, Player.instance.impactTransform.position);
                    PlayerSFXManager.instance.PlaySfx(hitType.IMPACT, Player.instance.impactTransform.position);
                    PlayerSFXManager.instance.PlaySfx(PlayerSFXManager.sfxType.HURTLANDING, Player.instance.impactTransform.position);

                }
            }
        }
    }
}
