/*
 * Keeps an object riding on the magnet surface beneath it and plays a glove-on-metal sound when
 * the player touches it; a flag armed by each collision entry limits that sound to one play.
 */
using UnityEngine;

public class MagnetGround : MonoBehaviour
{
    public ElectroMagnet pullRange;
    public bool playedSound;
    public void Update()
    {
        RaycastHit hit;
        // Reparents every frame to whatever the 10-unit downward ray hits on the magnet layer,
        // unless ignoreCol is set.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 10.0f, pullRange.magnetLayerMask) && !pullRange.ignoreCol)
        {
            transform.parent = hit.collider.transform;
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        playedSound = true;
    }

    public void OnCollisionStay(Collision coll)
    {
        if (coll.gameObject == GameObject.FindWithTag("Player") && playedSound)
        {
            AudioManager.PlayOneShot("event:/SFX/SFX_Props/SFX_Magnet/SFX_MagnetMetalGlove", GameObject.FindWithTag("Player").transform.position);
            playedSound = false;
        }
    }
    public void OnCollisionExit(Collision coll)
    {
        // Leaving any collision detaches the object again.
        transform.parent = null;
    }
}
