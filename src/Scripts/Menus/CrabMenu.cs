using UnityEngine;

// The menus' shared sounds.
public class CrabMenu : MonoBehaviour {
    public static CrabMenu instance;
    public string confirmFail;

    void Awake() {
        instance = this;
    }
}
