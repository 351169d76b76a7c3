/*
 * An EnemyView subtype that only holds inspector references: a transform, a block renderer, two
 * materials and three view objects.
 */
using UnityEngine;

public class FirthView : EnemyView
{
    public Transform blockClipCountTransform;
    public MeshRenderer blockMR;
    public Material blockMaterial;
    public Material parryMaterial;
    public GameObject firthView;
    public GameObject shellView;
    public GameObject pietyView;
}
