using UnityEngine;

// The moon shell's power, shown on the HUD in its own slot.
public class MoonShellPower : MonoBehaviour
{
    public static MoonShellPower instance;
    public ItemSlot itemSlot;

    public void Awake()
    {
        instance = this;
    }
}
