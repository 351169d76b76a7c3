/*
 * Faucet interactable that flips interactStatus on each interaction, plays the matching animator
 * state, toggles its ProgressData state between 0 and 1 and swaps in a cold material while a
 * TempDisable duration remains and the faucet is off. Awake leaves it non-interactable until
 * Reactivate runs, which a PhaseEvent triggers while the component is enabled. Reactivate also
 * clears disableTime and restores the original material one second later, but only when more than
 * 30 seconds have passed since the last TempDisable.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class ToggleInteractable : SaveStateInteractableEntity
{
    [ReadOnly]
    [BoxGroup("Faucet")] public bool interactStatus = false;
    [BoxGroup("Faucet")] public bool singleState = false;
    [BoxGroup("Faucet")] public bool activated = true;
    [BoxGroup("Faucet")] public float disableTime;
    public float timeLastDisabled;
    public bool temporaryDisable;
    public Animator interactText;
    [BoxGroup("Faucet")] public ProgressData data;

    [BoxGroup("Faucet")] public MeshRenderer faucetMR;
    [BoxGroup("Faucet")] public Material coldFaucet;
    private Material originalFaucet;

    public override void Awake()
    {
        base.Awake();
        // Overrides any inspector value, so every faucet begins non-interactable.
        activated = false;
        if (faucetMR != null)
            originalFaucet = faucetMR.sharedMaterial;
    }

    public override bool interactable 
    { 
        get 
        {
            if(activated)
                return base.interactable && true;
            else
                return false;
        } 
    }

    public override Vector3 GetCenter()
    {
        return transform.position;
    }

    public override void Interact()
    {
        interactStatus = !interactStatus;
        if (singleState)
            interactText.Play("Interact");
        else
            interactText.Play(interactStatus ? "ToggleOn" : "ToggleOff");
        // Cycles 0 and 1; other values wrap through the modulo, so 3 becomes 0.
        data.currentState = (data.currentState + 1) % 2;
        data.progressAmount = 0;
        data.state = 0;

        UpdateInteractText(data);
    }

    public void UpdateInteractText(ProgressData data)
    {
        // Turning the faucet on clears temporaryDisable but leaves the cold material in place.
        if(disableTime > 0 && interactStatus == false)
        {
            faucetMR.material = coldFaucet;
            temporaryDisable = true;
        } else
        {
            temporaryDisable = false;
        }
    }

    public void TempDisable(float t)
    {
        interactStatus = false;
        disableTime = t;
        // Tick subtracts one frame's delta right away, so TempDisable(5) at 60 fps stores about
        // 4.983.
        Tick();
        timeLastDisabled = Time.time;
    }

    public void Tick()
    {
        if(disableTime > 0)
            disableTime = Mathf.Clamp(disableTime - Time.deltaTime, 0, float.MaxValue);
    }

    public void Disable()
    {
        activated = false;
    }

    public void Reactivate ()
    {
        if(activated == false)
        {
            activated = true;
        }

        // Before 30 seconds have passed, reactivation restores interactability but keeps
        // disableTime and the cold material; timeLastDisabled starts at 0, so a faucet never
        // disabled passes once play time exceeds 30 seconds.
        if(Time.time > timeLastDisabled + 30)
        {
            disableTime = 0;
            interactText.Play("EnableFaucet");
            void ResetFaucet()
            {
                faucetMR.material = originalFaucet;
            }

            // The material reverts one second after the EnableFaucet animation starts.
            DOVirtual.DelayedCall(1, ResetFaucet);
            
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Listening follows enable and disable, so a disabled faucet misses phase events and is
        // not reactivated by them.
        EventManager.StartListening<PhaseEvent>(OnPhaseEvent);
    }

    public void OnPhaseEvent(PhaseEvent e)
    {
        Reactivate();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        EventManager.StopListening<PhaseEvent>(OnPhaseEvent);
    }
}
