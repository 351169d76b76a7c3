/*
 * Inspector button that applies knockbackToTest to the player instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;

public class Gym : MonoBehaviour
{
    public Vector3 knockbackToTest;

    public void OnGUI()
    {
    }

    [Button("TestKnockback", EButtonEnableMode.Always)]
    public void TestKnockback()
    {
        Player.instance.ApplyKnockback(knockbackToTest);
    }
}
