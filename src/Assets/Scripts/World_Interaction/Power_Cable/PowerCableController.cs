/*
 * Tracks whether a power cable is powered, either from forcePoweredOn or from reaching a progress
 * choice, and sets the cable material's starting shader values.
 */
using Dreamteck.Splines;
using UnityEngine;

public class PowerCableController : ProgressReaderBase {

    [SerializeField] public MeshRenderer mr;
    [SerializeField] public SplineComputer spline;
    [SerializeField] public SplinePositioner sfxSplinePositioner;

    public float splineLength;

    [SerializeField] public float powerSpeed;
    [SerializeField] public bool forcePoweredOn;
    public bool powered;

    public void Awake() {

        // Starts from forcePoweredOn; after that, save data can set powered, but nothing here
        // clears it.
        powered = forcePoweredOn;
        splineLength = spline.CalculateLength();
        mr.material.SetFloat("_HeightZero" , -0.14f );
        mr.material.SetFloat( "_HeightTop" , 1.96f );
        mr.material.SetVector( "_Power_Dir", new Vector4(0.0f,0.0f,0.0f,0.0f) );
        mr.material.SetFloat( "_Flow_Act", 1f );
        mr.material.SetFloat( "_Flow_Intensity", 0f );

        // Progress that was already saved turns the cable on at load.
        UpdateState( SaveDataMgr.data );


    }

    public override void UpdateState( ProgressData data ) {
        if ( data.ReachedChoice( choice ) ) {
            powered = true;
        }
    }

    public virtual bool boolIsPowered {
        get { return forcePoweredOn || powered; }
    }
    

}
