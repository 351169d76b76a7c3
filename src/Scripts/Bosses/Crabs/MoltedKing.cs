/*
 * A crab boss whose activation starts its boss fight through BossFightManager and queues two
 * follow-up fights. Each queued fight's setup hides the waypoint sphere and rebinds this crab's
 * spline to an object found by tag; each victory shows the sphere again. Focus, spearing and
 * damage are refused during the intro cutscene or a glory kill. Grabbing it also attaches the
 * player, and its death reports the defeat and turns off the persistent spline.
 */
using Dreamteck.Splines;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using static AISplineController;

public class MoltedKing : Crab
{

    [BoxGroup("Ground Shockwave")] public ProjectileEntity groundShockwaveObject;
    [BoxGroup("Ground Shockwave")] public Transform groundShockwaveSpawnPosition;
    [BoxGroup("Ground Shockwave")] public MeshRenderer groundMR;

    public float executeHPThreshold;

    public override bool canBeFocused
    {
        get { return !BossFightManager.instance.introCutsceneGoing && !Player.gloryKill; }
    }

    public override bool currentlySpearable
    {
        get { return !BossFightManager.instance.introCutsceneGoing && !Player.gloryKill; }
    }

    public override bool canBeDamaged
    {
        get { return !BossFightManager.instance.introCutsceneGoing && !Player.gloryKill; }
    }

    public void ActivateMoltedKing()
    {
        // Both banter keys are queued before the fight starts.
        BossBanter.TryTriggerBanterNextTime("MoltedReveal");
        BossBanter.TryTriggerBanterNextTime("KingEaseStart");

        // Passes this crab's spline and calls, Activate, and StartBossfightVisuals as callbacks to
        // the manager.
        BossFightManager.instance.StartBossFight(spline, m_Calls, Activate, null, StartBossfightVisuals);

        BossFight bossFight = new BossFight();
        //Set up the rocket fight
        bossFight.name = "The Meatiest Bit";
        bossFight.setup = (() =>
        {
            Player.DisableWaypointSphere();
            // This runs when the queued fight is set up, not now, and overwrites the spline field
            // with the AISplineController on the RocketFight-tagged object.
            spline = GameObject.FindGameObjectWithTag("RocketFight").GetComponent<AISplineController>();

        });
        bossFight.onVictory = (() =>
        {
            Player.EnableWaypointSphere();
        });
        // Stored on the manager, which decides when each queued fight runs.
        BossFightManager.instance.queuedBossFight = bossFight;

        BossFight bossFight2 = new BossFight();
        //Set up the rocket fight
        bossFight2.name = "The Meatiest Bit";
        bossFight2.setup = (() =>
        {
            Player.DisableWaypointSphere();
            // Same as the first queued fight, but it binds to the RocketFight2-tagged spline.
            spline = GameObject.FindGameObjectWithTag("RocketFight2").GetComponent<AISplineController>();

        });
        bossFight2.onVictory = (() =>
        {
            Player.EnableWaypointSphere();
        });
        BossFightManager.instance.queuedBossFight2 = bossFight2;
    }

    //Called when the player grabs the boss
    public override void GrabEntity(Entity e, Transform grabTransform, Transform grabCameraTransform = null)
    {
        base.GrabEntity(e, grabTransform, grabCameraTransform);

        // After the base grab handling, the player latches onto this crab at the grab transform.
        Player.instance.GrabOntoCrab(grabTransform, grabCameraTransform, this, 0.14f, false);
    }

    public void StartBossfightVisuals()
    {
        // Fades the ground outline from 0 to 1 over 6.5 seconds; reading .material gives this
        // renderer its own material instance.
        LeanTween.value(0, 1, 6.5f).setOnUpdate(t => { groundMR.material.SetFloat("_OutlineAmount", t); });
    }

    public void GroundShockwave()
    {
        // Routes through the same AnimationTrigger path that an animation event with index 1 would
        // take.
        AnimationTrigger(1);
    }

    public override void Die(HitEvent killEvent)
    {
        base.Die(killEvent);

        // Defeat is reported before the persistent spline is switched off.
        BossFightManager.instance.DefeatBoss();
        TogglePersistentSpline(false);
    }
}
