using UnityEngine;

// The arrow a bowman shows nocked while aiming: its projectile is turned toward where the shot will go
public class PredictionArrow : MonoBehaviour
{
    public ProjectileEntity projectile;
}
