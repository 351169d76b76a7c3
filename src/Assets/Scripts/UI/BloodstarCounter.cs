/*
 * Holds a reference to the fill image of the bloodstar counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodstarCounter : MonoBehaviour
{
    public Image filledImage;
}
