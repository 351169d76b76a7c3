/*
 * Launches shells along a tube spline. A switch calls CheckIfCanSpawnShell, which either spawns a
 * travelling shell with SpawnShell or, when a blocking progress choice is unmet, sends one out
 * with FailSpawnShell and the fail sound. Each frame, Update feeds the tube length and two clip
 * points to the tube material; OnValidate takes both from the TubeGenerator. canSpawnShell and
 * busy gate later attempts, and sfxSplinePositioner is pointed at a shell to place its sound.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using Dreamteck;
using Dreamteck.Splines;
using TheWaterfleas;
using Unity.Mathematics;
using Steamworks;
using Cinemachine;
using NaughtyAttributes;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using System;

[ExecuteInEditMode]
public partial class ScuttleportShellSpawner : MonoBehaviour {

    [SerializeField] public SplineComputer spline;
    [SerializeField] public MeshRenderer mr;
    [SerializeField] public Animator anim;
    [SerializeField] public ParticleSystem dust;
    [SerializeField] public ParticleSystem trash;
    [SerializeField] public SplinePositioner sfxSplinePositioner;

    /// <summary>
    /// Copied from the TubeGenerator; only the first two entries are used, as shader clip points.
    /// </summary>
    public List<double> maskPoints;
    public float tubeLength;

    public bool canSpawnShell = true;

    public float travelSpeed;
    public ProgressReaderBase.ChoiceEnum choice;
    public bool blockActivationUntilProgress;
    [ShowIf( "blockActivationUntilProgress" )] public ProgressReaderBase.ChoiceEnum blockActivationUntilProgressChoice;

    public Transform shellSpawnPoint;
    public float spawnForce = 5f;

    public Shell shellToSpawn;
    public Shell currentShell;

    public bool busy = false;
    public bool forceEnable = true;

    public void Awake() {
        currentShell = null;
    }

    public void Update() {

        mr.material.SetFloat( "_TubeLength", tubeLength );
        // Rounded to four places: mask points 0.123456 and 0.9 give (0.1235, 0.9, 0, 0). With
        // fewer than two points, all four values are zero.
        if (maskPoints.Count >= 2) {
            mr.material.SetVector("_ClipPoints", new Vector4((float)Math.Round(maskPoints[0], 4), (float)Math.Round(maskPoints[1], 4), 0f, 0f));
        } else {
            mr.material.SetVector( "_ClipPoints", new Vector4(0f, 0f, 0f, 0f));
        }

    }

    public void OnValidate() {
        maskPoints = GetComponent<TubeGenerator>().maskPoints;
        tubeLength = GetComponent<TubeGenerator>().travelLength;
    }

    [Button("Set Up Tube")]
    public void SetUpTube() {

        GetComponent<TubeGenerator>().enabled = true;
        GetComponent<TubeGenerator>().Rebuild();
        GetComponent<TubeGenerator>().enabled = false;

    }

    /// <summary>
    /// Re-reads the generator's mask points and length after a rebuild.
    /// </summary>
    public void OnRebuild() {
        OnValidate();
    }

    /// <summary>
    /// The positioner follows the shell prefab only while the fail sound starts, then it is
    /// released.
    /// </summary>
    public void PlayFailSound() {
        sfxSplinePositioner.followTarget = shellToSpawn.transform;
        AudioManager.PlayOneShot(FMODEvents.instance.scuttleportActivateFail, sfxSplinePositioner.gameObject);
        sfxSplinePositioner.followTarget = null;
    }

    [Button]
    public void TrySpawnShell() {
        CheckIfCanSpawnShell();
    }

    public void ResetSFXPositioner() {
        sfxSplinePositioner.followTarget = null;
    }

    public bool CheckIfCanSpawnShell() {
        // forceEnable skips every check, including the busy and canSpawnShell flags; it is true by
        // default.
        if (forceEnable) {
            SpawnShell();
            return true;
        }

        // All of these must hold to go on: not busy, spawning allowed, a spline set, and the
        // choice reached in the current save data.
        if ((busy == false) && (canSpawnShell == true) && (spline != null) && (SaveDataMgr.data.ReachedChoice(choice))) {
            if (blockActivationUntilProgress) {
                if (SaveDataMgr.data.ReachedChoice(blockActivationUntilProgressChoice)) {
                    SpawnShell();
                    Debug.Log("We attempted to spawn a shell, reached choice");
                    return true;
                }
            } else {
                SpawnShell();
                Debug.Log("We attempted to spawn a shell, PROGRESS NOT BLOCKED");
                return true;
            }

            // Reached only when the blocking choice is unmet, and the shell goes out as a failed
            // attempt. Afterwards canSpawnShell is false and busy is true, because busy is set
            // after FailSpawnShell clears it. Later calls then take the else branch until those
            // flags change.
            canSpawnShell = false;
            FailSpawnShell();
            busy = true;
            Debug.Log("We attempted to spawn a shell, but we were blocked by needing a progress choice");
        } else {
            Debug.Log("We attempted to spawn a shell, but we were blocked by some other reason");
        }

        return false;
    }

    public void SpawnShell() {

        // Cleared first, so further checks are refused; SpawnShell itself leaves busy false.
        canSpawnShell = false;

        GameObject s = PooledObject.Instantiate(shellToSpawn.gameObject, shellSpawnPoint.position, shellSpawnPoint.rotation);
        // Detached from any parent and given the prefab's scale.
        s.transform.parent = null;
        s.transform.localScale = shellToSpawn.transform.localScale;

        if (s != null) {
            s.SetActive(true);
            s.GetComponent<Shell>().state = Shell.ShellState.Travelling;

            // The follower runs the tube spline from its start at a uniform travelSpeed. The
            // impulse below pushes the shell along the spawn point's forward.
            s.GetComponent<SplineFollower>().spline = spline;
            s.GetComponent<SplineFollower>().follow = true;
            s.GetComponent<SplineFollower>().followMode = SplineFollower.FollowMode.Uniform;
            s.GetComponent<SplineFollower>().followSpeed = travelSpeed;
            s.GetComponent<SplineFollower>().SetPercent(0);

            StartCoroutine(FadeInShell(s.GetComponent<Shell>(), true));

            s.GetComponent<Rigidbody>().AddForce(s.transform.forward * spawnForce, ForceMode.Impulse);
            currentShell = s.GetComponent<Shell>();

            Debug.Log("WE SPAWNED A SHELL");

            // The positioner keeps following this shell until ResetSFXPositioner releases it.
            sfxSplinePositioner.followTarget = s.transform;
            AudioManager.PlayOneShot(FMODEvents.instance.scuttleportActivate, sfxSplinePositioner.gameObject);
            busy = false;
        } else {
            Debug.LogError("shell was null when created!");
        }

    }

    /// <summary>
    /// Launches the shell the same way as SpawnShell, with three differences: the fade starts with
    /// false, the fail event plays on the shell itself, and canSpawnShell is left unchanged.
    /// </summary>
    public void FailSpawnShell() {
        busy = false;

        GameObject s = PooledObject.Instantiate( shellToSpawn.gameObject, shellSpawnPoint.position, shellSpawnPoint.rotation );

        s.transform.parent = null;
        s.transform.localScale = shellToSpawn.transform.localScale;

        if ( s != null ) {
            s.SetActive( true );
            s.GetComponent<Shell>().state = Shell.ShellState.Travelling;

            s.GetComponent<SplineFollower>().spline = spline;
            s.GetComponent<SplineFollower>().follow = true;
            s.GetComponent<SplineFollower>().followMode = SplineFollower.FollowMode.Uniform;
            s.GetComponent<SplineFollower>().followSpeed = travelSpeed;
            s.GetComponent<SplineFollower>().SetPercent( 0 );

            StartCoroutine( FadeInShell( s.GetComponent<Shell>(), false ) );

            s.GetComponent<Rigidbody>().AddForce( s.transform.forward * spawnForce, ForceMode.Impulse );
            currentShell = s.GetComponent<Shell>();

            Debug.Log( "WE SPAWNED A SHELL" );

            AudioManager.PlayOneShot(FMODEvents.instance.scuttleportActivateFail, currentShell.gameObject );
        } else {
            Debug.LogError( "shell was null when created!" );
        }
        

    }

}
