/*
 * Turns the player into a shell while applied. It hides the model, spawns a copy of the shell
 * under the player, moves the player's collider to that copy and rebuilds movement. Removal
 * restores the eyes, model and collider, makes the shell the movement ability and destroys the
 * copy.
 */
using UnityEngine;

public class PocketShell : StatusEffect
{
    public Player player;
    public Shell shell;
    private GameObject spawnedShell;

    public override void OnApplied(Entity target)
    {
        base.OnApplied(target);

        // Hiding the eyes before Instantiate means the copy is spawned with its eyes hidden too.
        shell.eyes.gameObject.SetActive(false);
        player.model.SetActive(false);

        GameObject newShell = Instantiate(shell.gameObject, player.transform);
        player.collider = newShell.GetComponent<CapsuleCollider>();
        player.UpdateMovement();

        newShell.SetActive(true);
        spawnedShell = newShell;

        ParticleSystem poofEffect = Instantiate(player.itemDatabase.poofEffectParticle, player.transform.position, Quaternion.identity);
        poofEffect.Emit(80);
    }

    public override void UpdateEffect(Entity target)
    {

    }

    public override void OnRemoved(Entity target)
    {
        shell.eyes.gameObject.SetActive(true);
        player.movementAbility = shell;
        player.model.SetActive(true);
        // The collider is taken back from the player's own GameObject.
        player.collider = player.gameObject.GetComponent<CapsuleCollider>();
        if (spawnedShell != null)
        {
            Destroy(spawnedShell);
            spawnedShell = null;
        }
    }
}
