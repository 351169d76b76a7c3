using NaughtyAttributes;
using UnityEngine;

public class PlugSpawner : MonoBehaviour
{
    public Transform spawnPoint;
    public Shell plug;
    public ProgressReaderBase.ChoiceEnum choice;

    public Shell currentPlug;
    
    public bool shellBroke;
    
    public bool respawnAutomatically;
    public bool setNonKinematic;
    
    public bool isSocketed;

    public void OnEnable()
    {
        if (currentPlug == null)
        {
            Spawn();
        } 
        else if (currentPlug.componentView.damageComponent.component.shellHealth <= 0)
        {
            currentPlug.componentView.flashingComponent.component.SetFlashes(false, 1);
            currentPlug.componentView.damageComponent.component.shellHealth = 100;
            currentPlug.transform.position = spawnPoint.position;
        }
    }

    public void OnDisable()
    {
        if (currentPlug != null)
        {
            if (currentPlug.componentView.damageComponent.component.shellHealth <= 0)
            {
                currentPlug.componentView.flashingComponent.component.SetFlashes(false, 1);
                currentPlug.componentView.damageComponent.component.shellHealth = 100;
                currentPlug.transform.position = spawnPoint.position;
            }
        }
    }

    public void Update()
    {
        if (currentPlug != null)
        {
            if (currentPlug.player.isGrabbed == false && currentPlug.player.gameObject.transform.position != spawnPoint.position && currentPlug.playerView.rb.velocity.magnitude <= 0.01f)
            {
                Respawn();
            }

            if (isSocketed) return;
            
            if (currentPlug.playerBusy.bodyPartLogicComponent.response == choice)
            {
                currentPlug.transform.position = transform.position;
                currentPlug.playerView.rb.isKinematic = true;
                currentPlug.transform.rotation = Quaternion.LookRotation(currentPlug.playerView.Direction(), Vector3.up);
                currentPlug.transform.localScale = new Vector3(1f, 1f, 1f);
                isSocketed = true;
            }
        }
    }

    
    public void OnTriggerEnter(Collider other)
    {
        if (isSocketed) return;
        if (other.gameObject.GetComponentInParent<Shell>() == null) return;
        if (other.gameObject.GetComponentInParent<Shell>() != currentPlug) return;
        if (other.gameObject.GetComponentInParent<Shell>().response != choice) return;
        
        Shell shell = other.gameObject.GetComponentInParent<Shell>();
         
        if (shell.componentView.clamorComponent.velocityOf > 20f)
        {
            shell.componentView.damageComponent.component.DealDamage(50f);
        }
        
        currentPlug.transform.position = transform.position;
        currentPlug.playerView.rb.isKinematic = true;
        currentPlug.transform.rotation = Quaternion.LookRotation(currentPlug.playerView.Direction(), Vector3.up);
        currentPlug.transform.localScale = new Vector3(1f, 1f, 1f);
        isSocketed = true;

        if ( currentPlug.componentView.damageComponent.component.shellHealth < 100f)
        {
            currentPlug.componentView.flashingComponent.component.SetFlashes(true, 5);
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
        isSocketed = false;

        if (currentPlug == null)
        {
            currentPlug = ModeManager.I.SpawnShell(plug, spawnPoint.position, spawnPoint.rotation);
            currentPlug.respawner = this;
        }
        else
        {
            currentPlug.playerView.rb.WakeUp();
            currentPlug.playerView.rb.isKinematic = setNonKinematic;
            currentPlug.transform.position = spawnPoint.position;
            currentPlug.transform.rotation = spawnPoint.rotation;
        }
    }
}
