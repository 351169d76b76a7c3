using TMPro;
using UnityEngine;

// The count label of a capsule button ("X3").
public class CapsuleCounterFlag : MonoBehaviour {
    public TextMeshProUGUI text;
}
