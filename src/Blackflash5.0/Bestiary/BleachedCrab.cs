/*
 * A shelled crab whose first death is a molt. The shell hides its bones, hands the molted crab its
 * hurtbox and two short immunities, and loses its rigidbody. It then falls under a hand-run
 * gravity loop while its death visuals play, and destroys itself afterwards. Die molts only while
 * invulnerable is false and sets it after, so later deaths are ignored, and onGround reads false
 * once the molt starts.
 */
using System.Collections;
using UnityEngine;

public class BleachedCrab : Crab {
    public Crab moltedCrab;
    public Hurtbox moltedCrabHurtbox;
    public Transform moltedCrabSpawnPosition;
    public Transform bones;
    public Animator bonesAnimator;
    public float moltInvulnTime = 1.5f;
    public new bool invulnerable;
    public bool canCheckIfGrounded = true;
    public override bool onGround { get { return canCheckIfGrounded && base.onGround; } }

    public override void Awake() {
        base.Awake();
        // The molted crab stays hidden until Molt turns it on.
        moltedCrab.gameObject.SetActive(false);
    }

    public override void Die(HitEvent killEvent){
        if(invulnerable){
            return;
        }

        Molt();
        invulnerable = true;
    }

    public void EnableGravity(){
        body.detectCollisions = true;
    }

    // The shell's hit invincibility while the molted crab gets out, counted down by the entity
    public IEnumerator invulnTimer(){
        MakeInvincible(moltInvulnTime);
        while(isInvincible) yield return null;
    }

    // The rigidbody is gone after the molt: from time on the empty shell falls by itself until it lands
    public IEnumerator FakeEnableGravityAfter(float time){
        yield return new WaitForSeconds(time);
        float speed = 0f;
        // The ray starts 0.1 above the shell and reaches 0.1 plus this frame's fall, so the loop
        // stops once the next step would reach ground on the default mask.
        while(!Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 0.1f + speed * Time.deltaTime, GameManager.instance.lmask_Default, QueryTriggerInteraction.Ignore)){
            // Speed grows by the size of gravity each second: with gravity at -9.81 it is about
            // 4.9 after half a second.
            speed += -Physics.gravity.y * Time.deltaTime;
            transform.position += Vector3.down * speed * Time.deltaTime;
            yield return null;
        }
    }

    // The enemy's death visuals, then onDone
    public void AddDeathEffect(System.Action onDone){
        StartCoroutine(DeathEffectRoutine(onDone));
    }

    public IEnumerator DeathEffectRoutine(System.Action onDone){
        yield return DieVisuallyRoutine();
        onDone();
    }

    public void Molt(){
        // Without a molted crab, the shell is destroyed outright and nothing else happens.
        if(moltedCrab == null){
            Destroy(gameObject);
            return;
        }

        AudioObject audioMolt = AudioManager.instance.SpawnAudioObjectFromBank("BleachedCrabMolt", transform.position, transform, true);

        canCheckIfGrounded = false;

        moltedCrab.transform.position = transform.position;
        body.velocity = new Vector3(0f, -10f, 0f);
        bones.gameObject.SetActive(false);
        bonesAnimator.enabled = false;
        // move all the bones to the world
        bones.parent = null;
        // Both are detached from the shell, so destroying the shell's object later does not take
        // them with it.
        moltedCrab.transform.parent = null;


        moltedCrab.gameObject.SetActive(true);

        moltedCrabHurtbox.lockedEntity = moltedCrab;
        moltedCrabHurtbox.ownerLink = null;
        moltedCrab.SetHurtboxes(moltedCrabHurtbox);

        // The two immunities cover GENERAL and PARRY damage for 1.5 seconds each.
        moltedCrab.ActivateGeneralImmunity(new SourceImmunity(){
            name = "SpawnMolted",
            source = null,
            time = 1.5f,
            damageContext = HitEvent.DamageContext.GENERAL
        });
        moltedCrab.ActivateGeneralImmunity(new SourceImmunity(){
            name = "SpawnMolted2",
            source = null,
            time = 1.5f,
            damageContext = HitEvent.DamageContext.PARRY
        });

        // With the rigidbody gone, FakeEnableGravityAfter moves the shell down by hand.
        Destroy(body);

        AddDeathEffect(() => {
            DestroyImmediate(gameObject);
        });

        StartCoroutine(invulnTimer());
        StartCoroutine(FakeEnableGravityAfter(0.25f));


        Aggro();
    }
}
