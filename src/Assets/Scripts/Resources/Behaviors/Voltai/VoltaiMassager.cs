/*
 * Massager appliance: once unplugged it takes its plug along, plays its Usage animation, then
 * enables its hitbox object, VFX and two looping sounds. It keeps reaiming at the player at random
 * intervals until activeTime runs out. Both loops are stopped by event name and the massager
 * transform before the final wait, and the animator is then turned off.
 */
using FMOD.Studio;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

public class VoltaiMassager : VoltaiAppliance
{
    [BoxGroup("Massager Behavior")] public Transform massager;
    [BoxGroup("Massager Behavior")] public Vector3 floatOffset;
    [BoxGroup("Massager Behavior")] public float waitBeforeShoot;
    [BoxGroup("Massager Behavior")] public float waitAfterShoot;
    [BoxGroup("Massager Behavior")] public bool poking;
    [BoxGroup("Massager Behavior")] public ParticleSystem vfx;
    [BoxGroup("Massager Behavior")] public GameObject hitbox;
    [BoxGroup("Massager Behavior")] public Vector2 randomShootTimes;

    public Vector3 startingRotLocal;
    public Vector2 pivotAimClamp;
    public AnimationCurve extraHeightCurve;


    public override void Awake()
    {
        base.Awake();
        // Kept as Euler angles of the massager's local rotation at load.
        startingRotLocal = massager.localRotation.eulerAngles;
    }

    public override IEnumerator AttackRoutine(Voltai voltai)
    {
        this.voltai = voltai;
        plug.transform.parent = transform;
        plug.transform.localPosition = Vector3.zero;
        plug.transform.localScale = Vector3.one;
        plug.transform.localRotation = Quaternion.Euler(Vector3.zero);
        plug.anim.SetTrigger("idle");
        anim.enabled = true;

        anim.speed = 1;
        yield return null;
        anim.Play("Usage");

        activeTime = Random.Range(randomActiveTime.x, randomActiveTime.y);
        yield return ShootRoutine();
    }

    public override void Plug()
    {
        base.Plug();
    }

    public override void Unplug()
    {
        base.Unplug();
    }

    #region Shoot Behavior
    public IEnumerator ShootRoutine()
    {
        FloatToIdlePosition();

        yield return new WaitForSeconds(waitBeforeShoot);

        vfx.gameObject.SetActive(true);
        hitbox.gameObject.SetActive(true);
        anim.SetBool("poking", true);
        vfx.Play();
        AudioManager.PlayOneShotSource("voltaiMassagerTrigger", massager.gameObject).setVolume(0.65f);
        EventInstance loopLow = AudioManager.StartLoop("voltaiMassagerLoopLow", massager);
        loopLow.setVolume(0.65f);
        // Each loop gets a slight random pitch between 0.95 and 1.05.
        loopLow.setPitch(UnityEngine.Random.Range(0.95f, 1.05f));
        EventInstance loopHigh = AudioManager.StartLoop("voltaiMassagerLoopHigh", massager);
        loopHigh.setVolume(0.65f);
        loopHigh.setPitch(UnityEngine.Random.Range(0.95f, 1.05f));

        while (activeTime > 0)
        {
            AimAtPlayer();
            yield return new WaitForSeconds(Random.Range(randomShootTimes.x, randomShootTimes.y));
            // A fixed 0.25 per aim step. For example, activeTime 1.5 gives 6 reaims before
            // shutdown.
            activeTime -= 0.25f;
        }

        vfx.gameObject.SetActive(false);
        hitbox.gameObject.SetActive(false);
        AudioManager.StopLoop("voltaiMassagerLoopLow", massager);
        AudioManager.StopLoop("voltaiMassagerLoopHigh", massager);
        yield return new WaitForSeconds(waitAfterShoot);

        anim.enabled = false;
    }

    public void FloatToIdlePosition()
    {
        AimAtPlayer();
        // Unlike the hair dryer, this snaps straight to the offset instead of tweening.
        anim.transform.localPosition = new Vector3(0.5f, 0, 1.5f);
    }

    public void AimAtPlayer()
    {
        // Points the massager's up axis from itself toward a spot 5 units below the player,
        // shifted by minus floatOffset. The next line then turns it 180 degrees about its Euler Y.
        massager.up = (Player.instance.transform.position + new Vector3(0, -5, 0) - floatOffset - massager.position).normalized;

        massager.rotation = Quaternion.Euler(new Vector3(massager.rotation.eulerAngles.x, massager.rotation.eulerAngles.y + 180, massager.rotation.eulerAngles.z));
    }
    #endregion
}
