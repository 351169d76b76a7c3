using System;
using UnityEngine;

// The host a FlashlightShell sits in: the shell it lights up, its battery, its particle and its UI data.
public class ShellNest : MonoBehaviour
{
    public OxidizableShell shell;
    public Battery battery = new Battery();
    public ParticleSystem flashlightParticle;
    public UIData uiData = new UIData();
    public RectTransform position;

    [Serializable] public class Battery { [Range(0, 1)] public float energy = 1; }
    [Serializable] public class UIData { public bool displayGrade; }
}
