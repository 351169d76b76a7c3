using UnityEngine;

// The face of a bumper that things bounce off; stepOn: whether it may be rolled or stepped onto
public class BumperPad : MonoBehaviour
{
    public bool stepOn = true;
}
