using UnityEngine;

public enum GasMovementType { CLOSEFROMBEHIND }

// The play-test mode: its manager holds the play-test overlay; the chasing gas moves by its movement type.
public static class Mode1Gameplay {
    public static Mode1GameplayManager managerInstance;
    public static Mode1Gas gas;
}

public class Mode1GameplayManager : MonoBehaviour {
    public GameObject playTestObject;

    public void Awake() {
        Mode1Gameplay.managerInstance = this;
    }
}

public class Mode1Gas : MonoBehaviour {
    public GasMovementType gasMovementType;

    public void Awake() {
        Mode1Gameplay.gas = this;
    }
}
