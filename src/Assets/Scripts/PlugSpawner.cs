/*
 * Keeps one Shell instance per spawner: the first Spawn creates it from the plug prefab, and later
 * calls move that same instance back to spawnPoint. Update sends a plug back once it is unworn and
 * has come to rest away from the spawn point. The plug is snapped into this object's transform
 * once its response equals choice, either in Update or on trigger contact. isSocketed is the
 * shared latch: socketing sets it, Spawn clears it, and Respawn does nothing while it is set.
 */
using NaughtyAttributes;
using UnityEngine;

public class PlugSpawner : MonoBehaviour
{
    public Transform spawnPoint;
    public Shell plug;
    public ProgressReaderBase.ChoiceEnum choice;

    /// <summary>
    /// The live instance. Spawn creates it only when this is null, so every other method reuses
    /// this one object rather than instantiating again.
    /// </summary>
    public Shell currentPlug;
    
    public bool shellBroke;
    
    public bool respawnAutomatically;
    public bool setNonKinematic;
    
    public bool isSocketed;

    /// <summary>
    /// With no instance yet, spawns one. With a depleted one (health at or below 0), stops its
    /// flashing, restores health to 100 and moves it to spawnPoint, leaving rotation and physics
    /// state as they are.
    /// </summary>
    public void OnEnable()
    {
        if (currentPlug == null)
        {
            Spawn();
        } 
        else if (currentPlug.health <= 0)
        {
            currentPlug.SetFlashes(false, 1);
            currentPlug.health = 100;
            currentPlug.transform.position = spawnPoint.position;
        }
    }

    /// <summary>
    /// Does the same depleted-plug reset as OnEnable, so a plug broken while this spawner is
    /// switched off is intact again.
    /// </summary>
    public void OnDisable()
    {
        if (currentPlug != null)
        {
            if (currentPlug.health <= 0)
            {
                currentPlug.SetFlashes(false, 1);
                currentPlug.health = 100;
                currentPlug.transform.position = spawnPoint.position;
            }
        }
    }

    public void Update()
    {
        if (currentPlug != null)
        {
            // Sends back a plug that is not worn, not exactly at spawnPoint and slower than 0.01
            // units/s. A socketed plug also passes this test every frame, but Respawn ignores it
            // while isSocketed is set.
            if (currentPlug.worn == false && currentPlug.transform.position != spawnPoint.position && currentPlug.rb.velocity.magnitude <= 0.01f)
            {
                Respawn();
            }

            if (isSocketed) return;
            
            // Socketing here needs no trigger contact: as soon as the plug's response matches
            // choice it is snapped to this transform.
            if (currentPlug.response == choice)
            {
                currentPlug.transform.position = transform.position;
                currentPlug.rb.isKinematic = true;
                // Using world up as the up vector keeps the plug's heading but stands it level.
                currentPlug.transform.rotation = Quaternion.LookRotation(currentPlug.transform.forward, Vector3.up);
                currentPlug.transform.localScale = new Vector3(1f, 1f, 1f);
                isSocketed = true;
            }
        }
    }

    
    public void OnTriggerEnter(Collider other)
    {
        if (isSocketed) return;
        // Only this spawner's own plug with a matching response can socket; other shells, or this
        // plug carrying another response, are ignored.
        if (other.gameObject.GetComponentInParent<Shell>() == null) return;
        if (other.gameObject.GetComponentInParent<Shell>() != currentPlug) return;
        if (other.gameObject.GetComponentInParent<Shell>().response != choice) return;
        
        Shell shell = other.gameObject.GetComponentInParent<Shell>();
         
        // Speed is measured before the snap below zeroes motion, so an arrival faster than 20
        // units/s calls TakeDamage(50) first.
        if (shell.rb.velocity.magnitude > 20f)
        {
            shell.TakeDamage(50f);
        }
        
        currentPlug.transform.position = transform.position;
        currentPlug.rb.isKinematic = true;
        currentPlug.transform.rotation = Quaternion.LookRotation(currentPlug.transform.forward, Vector3.up);
        currentPlug.transform.localScale = new Vector3(1f, 1f, 1f);
        isSocketed = true;

        // A plug damaged now or earlier is still socketed, but it flashes and automatic respawn is
        // switched off.
        if ( currentPlug.health < 100f)
        {
            currentPlug.SetFlashes(true, 5);
            respawnAutomatically = false;
        }
       
    }

    public void Respawn()
    {
        if (isSocketed == false)
        {
            Spawn();
        }
    }
    
    [Button]
    public void Spawn()
    {
        // Clearing the latch first lets a reused plug socket again after it is moved back.
        isSocketed = false;

        if (currentPlug == null)
        {
            currentPlug = Instantiate(plug, spawnPoint.position, spawnPoint.rotation);
            currentPlug.respawner = this;
        }
        else
        {
            currentPlug.rb.WakeUp();
            // When setNonKinematic is false, the returned plug stays kinematic and waits at the
            // spawn point; when true, it falls under physics from there.
            currentPlug.rb.isKinematic = !setNonKinematic;
            currentPlug.transform.position = spawnPoint.position;
            currentPlug.transform.rotation = spawnPoint.rotation;
        }
    }
}
