/*
 * LocalPlayer fetches the Rewired player for playerIndex on each access. Awake publishes the
 * latest instance statically.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
    public static PlayerInput Instance;
    public int playerIndex;

    public Rewired.Player LocalPlayer { get { return GetPlayerByIndex(playerIndex); } }

    public static Rewired.Player GetPlayerByIndex(int index) {
        return Rewired.ReInput.players.GetPlayer(index);
    }

    public virtual void Awake() {
        Instance = this;
    }
}
