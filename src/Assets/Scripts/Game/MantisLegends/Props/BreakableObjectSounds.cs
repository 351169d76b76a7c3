/*
 * Maps the chosen Material value to an FMOD event path from FMODEvents and plays it once at a
 * given position. Inside this class, Material refers to the enum, not to UnityEngine.Material.
 */
using Rewired;
using UnityEngine;

public class BreakableObjectSounds : MonoBehaviour
{
    public enum Material
    {
        Glass,
        SandSmall,
        SandBig,
        Wood,
        Seashell,
        Styrofoam,
        Metal,
        Duchess,
        Bone
    }
    
    public Material material;

    /// <summary>
    /// Every enum value has its own case, so "" is returned only for values outside the enum, such
    /// as a cast integer. SandSmall maps to the medium sand event, and Duchess maps to a damage
    /// event.
    /// </summary>
    public string destroySound
    {
        get
        {
            switch (material)
            {
                case Material.Glass:
                    return FMODEvents.instance.objBreakGlassFlash;
                case Material.SandSmall:
                    return FMODEvents.instance.objBreakSandMedium;
                case Material.SandBig:
                    return FMODEvents.instance.objBreakSandBig;
                case Material.Wood:
                    return FMODEvents.instance.objBreakWood;
                case Material.Seashell:
                    return FMODEvents.instance.objBreakSeashell;
                case Material.Styrofoam:
                    return FMODEvents.instance.objBreakStyro;
                case Material.Metal:
                    return FMODEvents.instance.objBreakRusty;
                case Material.Duchess:
                    return FMODEvents.instance.duchessDamage;
                case Material.Bone:
                    return FMODEvents.instance.objBreakBones;
            }

            return "";
        }
    }


    /// <summary>
    /// Reads destroySound on each call, so a change of material takes effect at the next play.
    /// </summary>
    public void PlaySound(Vector3 position)
    {
        AudioManager.PlayOneShot(destroySound, position);
    }
}
