/*
 * Vending machine interactable keyed to the player's current shell object name. The affinity shell
 * records a NephroVendingMachine progress entry, while the Jess shell gets three or four cans and
 * sets the Nephro cutscene content on the trigger. Any other shell records the same progress entry
 * until a can has been dispensed. Each SpawnCan throws out the highest-valued can prefab the
 * player's umami level reaches, with randomized force, spin and orientation.
 */
using System;
using System.Linq;
using UnityEngine;

public class VendingMachineButton : InteractableEntity
{
    public Transform canSpawn;
    public Shell[] canPrefabs;
    
    public CutsceneContent cutscene;
    public Animator vendingMachineAnim;
    public CutsceneContent nephroCutscene;
    public CutsceneTrigger nephroCutsceneTriggerPrefab;
    public FMODUnity.StudioEventEmitter ambienceEmitter;

    public bool playedCutscene = false;

    public override bool dead { get { return false; } }
    
    public float canForce = 6;
    public float canForceRandomization = 5;
    public float maxCanTorque = 20;

    public override bool interactable 
    {
        get 
        {
            return true; 
        }
    }
    
    public override void Awake()
    {
        if (canPrefabs.Length == 0)
        {
            Debug.LogError("No cans assigned");
        }
        if(vendingMachineAnim != null)
            vendingMachineAnim.enabled = false;

        base.Awake();
    }

    public override void Interact()
    {
        // Shell type is identified by the instantiated object's name, so renaming that prefab
        // changes which branch runs.
        if(Player.instance.shell.gameObject.name == "AffinityShell(Clone)")
        {
            ProgressWriter.instance.SetProgress("NephroVendingMachine", ProgressReaderBase.ChoiceEnum.None);
        }
        if (Player.instance.shell.gameObject.name == "JessShell(Clone)")
        {
            float ouchie;
            int remainder = 0;
            // DivRem returns the quotient and the remainder is discarded: umami 4 or 5 gives 2
            // (even, four cans), umami 6 gives 3 (odd, three cans).
            ouchie = Math.DivRem(Player.instance.umamiLevel, 2, out remainder);
            if ((int)ouchie % 2 == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    SpawnCan();
                }
            }
            else
            {
                SpawnCan();
                SpawnCan();
                SpawnCan();
            }
            playedCutscene = true;
            // Only sets the trigger's content; nothing here instantiates or fires it.
            nephroCutsceneTriggerPrefab.content = nephroCutscene;
        } else if(playedCutscene == false)
        {
            ProgressWriter.instance.SetProgress("NephroVendingMachine", ProgressReaderBase.ChoiceEnum.None);
        }
    }

    public void SpawnCan()
    {
        Shell[] sortedCanPrefabs = canPrefabs.OrderBy(c => c.productValue).ToArray();

        for (int i = 0; i < canPrefabs.Length; i++)
        {
            if (Player.instance.umamiLevel  < sortedCanPrefabs[i].productValue)
            {
                break;
            }
            else
            {
                // Skips each tier the player has outgrown, so at most one can spawns: with values
                // 0, 10 and 20 and umami 15, index 0 is skipped, index 1 spawns and index 2
                // breaks.
                if (i + 1 < sortedCanPrefabs.Length && Player.instance.umamiLevel >= sortedCanPrefabs[i + 1].productValue)
                {
                    continue;
                }
                GameObject canInstance = Instantiate(sortedCanPrefabs[i].gameObject, canSpawn);
                canInstance.Initialize();
                canInstance.transform.localPosition = Vector3.zero;
                // onUnitSphere times 360 gives each axis a random angle between -360 and 360
                // degrees.
                canInstance.transform.eulerAngles = UnityEngine.Random.onUnitSphere * 360;
                canInstance.GetComponent<Rigidbody>().AddForce(canSpawn.forward * (canForce + UnityEngine.Random.Range(-canForceRandomization, canForceRandomization)), ForceMode.Impulse);
                // Torque magnitude is 65 plus or minus maxCanTorque, so 45 to 85 with the default
                // of 20.
                canInstance.GetComponent<Rigidbody>().AddTorque(canSpawn.right * ((65 + UnityEngine.Random.Range(-maxCanTorque, maxCanTorque))), ForceMode.Impulse);
                canInstance.gameObject.SetActive(true);

            }
        }
        
    }
}
