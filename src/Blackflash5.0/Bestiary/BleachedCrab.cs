using UnityEngine;

public class BleachedCrab : Crab {
    public Crab moltedCrab;
    public Hurtbox moltedCrabHurtbox;
    public Transform moltedCrabSpawnPosition;

    public override void Awake() {
        base.Awake();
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

    public void Molt(){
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
        moltedCrab.transform.parent = null;


        moltedCrab.gameObject.SetActive(true);

        moltedCrabHurtbox.owner = moltedCrab;
        moltedCrabHurtbox.ownerLink = null;
        moltedCrab.SetHurtboxes(moltedCrabHurtbox);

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

        Destroy(body);

        AddDeathEffect(() => {
            DestroyImmediate(gameObject);
        });

        StartCoroutine(invulnTimer());
        StartCoroutine(FakeEnableGravityAfter(0.25f));


        Aggro();
    }
}
