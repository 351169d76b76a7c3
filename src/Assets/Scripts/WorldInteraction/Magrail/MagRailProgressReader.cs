/*
 * Points the scene's mag-rail follower at this object's spline once save data shows the chosen
 * progress point was reached. The check runs on Awake and on each progress load.
 */
using UnityEngine;
using Dreamteck;
using Dreamteck.Splines;
using TheWaterfleas;

public class MagRailProgressReader : MonoBehaviour {

    public ProgressReaderBase.ChoiceEnum choice;

    public MagRailSplineFollower follower;


     public float fastModeDistance = 20;
    public bool isFastMode = false;



    public void Awake() {

        follower = FindObjectOfType<MagRailSplineFollower>();
        SaveDataMgr.OnProgressDataLoaded += TryFollow;
        TryFollow(SaveDataMgr.data);
    }

    public void OnDisable() {

        SaveDataMgr.OnProgressDataLoaded -= TryFollow;
    }

    public void Update() {
        
        // Fast mode is on once the follower's projected position lies at least fastModeDistance
        // along the follower's current spline.
        isFastMode = (follower.spline.PositionToDistance(follower.spline.Project(follower.pos.pos).position) >= fastModeDistance);
    }

    public void TryFollow( ProgressData data ) {

        if ( data.ReachedChoice( choice ) ) {
            follower.spline = GetComponent<SplineComputer>();
            

        }

    }


}
