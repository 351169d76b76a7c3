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
        if (fallen) return;

        if(other.TryGetComponent<Hurtbox>(out Hurtbox hurtbox))
        {
            if(hb.data.lethal && LevelManager.instance.shellManager.currentShellType == ShellClass.DefaultShellVariables.itemTypes.KNIGHT
                && hurtbox.handler.GetType() == typeof(Player) && GameManager.instance.player.attacking && !GameManager.instance.player.crouching)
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
                    card.transform.SetParent(null);
                    Destroy(card.GetComponent<SetSpawnPoint>());
                }
                fallen = true;

                item.gameObject.SetActive(true);

                GameManager.instance.player.attacking = false;

                if(!LevelManager.instance.isLoading)
                {
                    CameraController.instance.AddCameraShake(cameraShake);
                    PlayerSFXManager.instance.PlaySfx(hitType.AIRHIT, GameManager.instance.player.impactTransform.position);
                    PlayerSFXManager.instance.PlaySfx(hitType.IMPACT, GameManager.instance.player.impactTransform.position);
                    PlayerSFXManager.instance.PlaySfx(PlayerSFXManager.sfxType.HURTLANDING, GameManager.instance.player.impactTransform.position);

                }
            }
        }
    }
}
