using UnityEngine;

// The debug scene's holder of its menus
public class DebugState : MonoBehaviour
{
    public static DebugState instance;

    public FightclubMenu FightClubMenu;

    public void Awake()
    {
        instance = this;
    }
}
