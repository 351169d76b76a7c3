/*
 * Spawns short-lived visual effects at world positions and reuses instances through a pool keyed
 * by the source prefab. Each Spawn helper picks a prefab, orients and scales it, and then passes
 * it to SpawnFromPool for a reused instance or to Spawn for a new one every time. SpawnFromPool
 * reuses the first idle PooledObject for that prefab; if there is none, AddToPool instantiates one
 * and registers it. Every spawned object goes to User with a timer, after which UserRoutine
 * returns it through ReturnToPool or destroys it. Awake publishes the static instance, and the
 * pool dictionary exists only after Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

public partial class ParticleManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, and callers reach the manager through it.
    /// </summary>
    public static ParticleManager instance;

    /// <summary>
    /// Parent for pooled instances and for objects made by Spawn and Electrocute; ReturnToPool
    /// moves objects back under it.
    /// </summary>
    public Transform particlePoolParent;
    
    [BoxGroup("Pooled Particles")]
    public GameObject bloodBurst, bloodBurstBig, playerBloodBurst, blockSparks, parrySparks,
                      poiseBreakSparks, startClimbFX, shellBreakSparks, 
                      umamiCrystalSeep, umamiCrystalCollect, deathSmoke, breadClips, shellGlow, spearHit,
                      spearWhiff, bump, corpseGet, heal;
    
    public StatusPopup statusPopup;
    
    [BoxGroup("Pooled Particles")]
    public GameObject electrocute, questionMarks, fearFX, bigSandBurst, gunkSplash;
    
    [Foldout("Pooled Explosions")]
    public GameObject explodeEelectrocute, explodeEject, explodeBubbly, explodeFreeze, explodeShellshock,
                      explodeDing, explodePartytime, explodeShellBreak;
    
    [BoxGroup("Item Rarities")]
    public ParticleSystem[] rarityParticles;
    public LineRenderer bulletLine;
    
    /// <summary>
    /// Maps each prefab to every instance made from it that carries a PooledObject. It is null
    /// until Start, so a pooled spawn before then fails.
    /// </summary>
    public Dictionary<GameObject, List<PooledObject>> particlePool;
    
    public void Awake() {
        instance = this;
    }
    
    public void Start() {
        this.particlePool = new Dictionary<GameObject, List<PooledObject>>();
    }
    
    public GameObject SpawnSparks(Vector3 pos, Vector3 forward, float scale = 1f) {
        // A parry on this frame swaps the block sparks for parry sparks. scale multiplies the
        // instance's current scale.
        GameObject particle = this.SpawnFromPool(Player.instance.parriedThisFrame ? this.parrySparks : this.blockSparks, pos, forward);
        particle.transform.localScale *= scale;
        return particle;
    }
    
    public GameObject SpawnStartClimb(Vector3 pos, Vector3 forward) {
        GameObject particle = this.SpawnFromPool(this.startClimbFX, pos, forward);
        return particle;
    }
    
    public GameObject SpawnSpearHit(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.spearHit, pos);
        return particle;
    }
    
    public GameObject SpawnSpearWhiff(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.spearWhiff, pos);
        return particle;
    }
    
    public GameObject SpawnShellBreakSparks(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.shellBreakSparks, pos);
        // Pitch varies between 0.9 and 1.1 so that repeated breaks sound slightly different.
        particle.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        particle.GetComponent<AudioSource>().Play();
        return particle;
    }
    
    public GameObject SpawnUmamiCrystalCollect(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.umamiCrystalCollect, pos);
        return particle;
    }

    public GameObject SpawnUmamiCrystalSeep(Vector3 pos) {
        // Passing Vector3.forward with forward set to false points the effect's up axis along
        // world forward.
        GameObject particle = this.SpawnFromPool(this.umamiCrystalSeep, pos, Vector3.forward, false);
        return particle;
    }
    
    public GameObject SpawnHeal(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.heal, pos, Vector3.forward, false);
        return particle;
    }
    
    public GameObject SpawnClips(Vector3 pos, int clipsToDrop) {
        GameObject particle = this.SpawnFromPool(this.breadClips, pos, Vector3.forward, false);
        for(int i = 0; i < particle.transform.childCount; i++) {
            // Child i shows only when i < clipsToDrop. With four children and clipsToDrop 2,
            // children 0 and 1 show and children 2 and 3 are hidden; only children whose state
            // differs are toggled.
            bool activeGo = clipsToDrop >= (i + 1);
            if(!particle.transform.GetChild(i).gameObject.activeSelf && activeGo) {
                particle.transform.GetChild(i).gameObject.SetActive(true);
            } else if(particle.transform.GetChild(i).gameObject.activeSelf && !activeGo) {
                particle.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        return particle;
    }

    public IEnumerator SpawnDeathSmoke(Renderer smr, Transform parent) {
        // Not pooled: a new smoke instance appears at the renderer's bounds centre with its up
        // axis along parent.forward. The coroutine then waits one frame and ends.
        GameObject particle = this.Spawn(this.deathSmoke, smr.bounds.center, parent.forward);
        yield return null;
    }
    
    public GameObject SpawnBump(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.bump, pos);
        return particle;
    }
    
    public GameObject SpawnHitEnemy(Vector3 pos, Vector3 fwd, float scale = 1f) {
        float markScale = 1.5f;
        // A power buff picks the bigger burst. A sand burst, which is not pooled, and a floor
        // splash are added as well; only the blood burst is scaled by scale.
        GameObject particle = this.SpawnFromPool(Player.instance.hasPowerBuff ? this.bloodBurstBig : this.bloodBurst, pos, fwd);
        this.Spawn(this.bigSandBurst, pos, Vector3.forward);
        GameObject bloodSpot = this.SpawnFromPool(this.gunkSplash, pos + Vector3.up * 0.1f, Vector3.up);
        // Flattens the splash into a 1.5 by 1.5 mark, 0.01 thick, raised 0.1 above the hit point
        // with its up axis along world up.
        bloodSpot.transform.localScale = new Vector3(markScale, 0.01f, markScale);
        particle.transform.localScale *= scale;
        return particle;
    }
    
    public GameObject SpawnHitPlayer(Vector3 pos, float scale = 1f) {
        GameObject particle = this.SpawnFromPool(this.playerBloodBurst, pos, Vector3.up);
        particle.transform.localScale *= scale;
        return particle;
    }
    
    public GameObject SpawnSmallHitPlayer(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.bloodBurst, pos, Vector3.forward);
        particle.transform.localScale *= 0.75f;
        return particle;
    }
    
    public GameObject SpawnParrySparks(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.parrySparks, pos);
        return particle;
    }
    
    public GameObject SpawnPoiseBreakSparks(Vector3 pos) {
        GameObject particle = this.SpawnFromPool(this.poiseBreakSparks, pos);
        particle.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
        particle.GetComponent<AudioSource>().Play();
        return particle;
    }

    public GameObject FXLarge(Vector3 pos, float scale = 1f) {
        // Not pooled; the sand burst's scale is multiplied by scale.
        GameObject particle = this.Spawn(this.bigSandBurst, pos);
        particle.transform.localScale *= scale;
        return particle;
    }

    public GameObject Spawn(GameObject go, Vector3 pos) {
        // Points the new instance's up axis along world up.
        GameObject particle = this.Spawn(go, pos, Vector3.up);
        User(particle, 10f);
        return particle;
    }
    
    public GameObject Spawn(GameObject go, Vector3 pos, Vector3 up, bool forward = false) {
        // Always makes a new instance under particlePoolParent. With forward set to true, the
        // given vector sets the object's forward axis instead of its up axis.
        GameObject particle = Instantiate(go, pos, Quaternion.identity, particlePoolParent);
        if(forward) {
            particle.transform.forward = up;
        } else {
            particle.transform.up = up;
        }
        User(particle, 10f);
        return particle;
    }

    public GameObject SpawnFromPool(GameObject go, Vector3 pos, Vector3 up, bool forward = false) {
        // Scans only this prefab's list and takes the first idle instance. If none is idle, or the
        // prefab has never been pooled, AddToPool makes a new one.
        List<PooledObject> pooledObjs;

        if(particlePool.TryGetValue(go, out pooledObjs)) {
            foreach(PooledObject po in pooledObjs) {
                if(!po.inUse) {
                    po.transform.position = pos;
                    // A reused instance is detached from the pool parent while it is active.
                    po.transform.parent = null;
                    po.inUse = true;
                    po.gameObject.SetActive(true);
                    foreach(var ps in po.obj.GetComponentsInChildren<ParticleSystem>()) {
                        // A new seed for each child system keeps a reused effect from replaying
                        // the same pattern.
                        ps.randomSeed = (uint)Random.Range(0, uint.MaxValue);
                    }
                    if(forward) {
                        po.transform.forward = up;
                    } else {
                        po.transform.up = up;
                    }

                    User(po.obj, 10f);
                    return po.obj;
                }
            }
        }

        GameObject newObj = AddToPool(go, pos, up, forward);
        return newObj;
    }

    public GameObject AddToPool(GameObject go, Vector3 pos, Vector3 up, bool forward = false) {
        // The instance joins the pool only if the prefab carries a PooledObject. Otherwise it
        // stays unparented, keeps identity rotation, and UserRoutine destroys it after ten
        // seconds.
        GameObject goToSpawn = Instantiate(go, pos, Quaternion.identity);
        PooledObject pool_script = goToSpawn.GetComponent<PooledObject>();
        if(pool_script) {

            List<PooledObject> objs;

            // The first instance of a prefab creates its list, keyed by the prefab rather than the
            // instance.
            if(particlePool.TryGetValue(go, out objs) == false) {
                objs = new List<PooledObject>();
                particlePool.Add(go, objs);
            }

            goToSpawn.transform.parent = this.particlePoolParent;

            objs.Add(pool_script);
            pool_script.InitialSetup(false, pos, go);
            if(forward) {
                goToSpawn.transform.forward = up;
            } else {
                goToSpawn.transform.up = up;
            }
        }
        User(goToSpawn, 10f);

        return goToSpawn;
    }
    
    public GameObject SpawnFromPool(GameObject go, Vector3 pos) {
        // Points the up axis along world up.
        GameObject part = this.SpawnFromPool(go, pos, Vector3.up);
        return part;
    }
    
    public void ReturnToPool(GameObject go) {
        go.transform.parent = this.particlePoolParent;
        // Searches every list for the instance and marks it idle and inactive. An object found in
        // no list is only reparented.
        foreach(var pooledParticles in particlePool) {
            var objList = particlePool[pooledParticles.Key];

            foreach(var pooledPS in objList) {
                if(pooledPS.obj == go) {
                    pooledPS.inUse = false;
                    pooledPS.gameObject.SetActive(false);
                }
            }
        }
    }
    
    public void SpawnBulletLine(Vector3 startPos, Vector3 endPos) {
        GameObject go = Instantiate(this.bulletLine.gameObject, startPos, Quaternion.identity);
        go.damp_destroy(5f);
        LineRenderer lr = go.GetComponent<LineRenderer>();
        lr.SetPosition(0, startPos);
        // The drawn line covers only the first 5% of the shot: a start of 0 and an end of 100 on
        // one axis give a segment from 0 to 5.
        lr.SetPosition(1, Vector3.Lerp(startPos, endPos, 0.05f));
        if(Player.instance.hasPowerBuff) {
            lr.SetColors(Color.clear, Color.green);
        } else {
            // With a power buff the line fades from clear to green; otherwise it is red, from half
            // alpha to quarter alpha.
            lr.SetColors(Color.red.SetA(0.5f), Color.red.SetA(0.25f));
        }
        lr.sortingOrder = -1;
        StartCoroutine(BulletLineRoutine(lr));
    }

    // A spawned effect is done after the time: back into its pool, or destroyed when it isn't pooled
    public void User(GameObject obj, float time) {
        StartCoroutine(UserRoutine(obj, time));
    }

    public IEnumerator UserRoutine(GameObject obj, float time) {
        yield return new WaitForSeconds(time);
        // Unity's null check catches an object that was destroyed during the wait.
        if(obj == null) yield break;
        if(obj.GetComponent<PooledObject>()) ReturnToPool(obj);
        else Destroy(obj);
    }

    public IEnumerator BulletLineRoutine(LineRenderer lr) {
        // i counts down from 0.1 by frame time and alpha is set to i*10, a fade from 1 to 0 over
        // about a tenth of a second. From the first frame on, both ends take the start colour's
        // RGB.
        for(float i = 0.1f; i >= 0f; i -= Time.deltaTime) {
            Color startCol = lr.startColor;
            lr.SetColors(startCol.SetA(i * 10), startCol.SetA(i * 10));
            yield return null;
        }
    }
    
    public void SpawnStatusPopup(string index, Vector3 position) {
        var spawnedPopup = Instantiate(this.statusPopup, null);
        var popup = spawnedPopup;
        // Toggling enabled around the move makes the component's OnDisable and OnEnable run with
        // the popup already at its position.
        popup.enabled = false;
        popup.transform.position = position;
        popup.enabled = true;
        // index is passed as a text key, not a number.
        popup.text.SetKey(index);
    }

    public ParticleSystem Electrocute(Character c) {
        Vector3 pos = c.GetCenter();
        // Not pooled, and cleaned up after six seconds instead of the usual ten.
        ParticleSystem eel = Instantiate(electrocute, pos, Quaternion.identity, particlePoolParent).GetComponent<ParticleSystem>();
        User(eel.gameObject, 6f);
        eel.transform.position = pos;
        return eel;
    }
}
