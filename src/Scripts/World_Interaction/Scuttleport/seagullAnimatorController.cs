/*
 * On Awake, subscribes OnSavePointReached to the save manager's progress-loaded event; the class
 * also holds the seagull's Animator reference.
 */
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

public partial class seagullAnimatorController : MonoBehaviour {

    [SerializeField] public Animator anim;
    public void Awake() {
        SaveDataMgr.OnProgressDataLoaded += OnSavePointReached;
    }
}
