/*
 * Holds a single LocalizedText reference and has no behaviour.
 */
using FMODUnity;
using I2.Loc;
using TMPro;
using UnityEngine;

public class StatusPopup : MonoBehaviour
{

	public LocalizedText text;
}
