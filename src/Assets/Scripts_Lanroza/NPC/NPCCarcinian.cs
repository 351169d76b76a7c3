/*
 * Holds one NPC's appearance settings: body type, female flag, name IDs, body and clothes colour
 * shifts, and pupil dilation. The class declares no methods, so other components must read these
 * fields.
 */
using UnityEngine;

public class NPCCarcinian : MonoBehaviour
{
	public enum BodyType
	{
		Babby,
		Baby,
		Football,
		Default,
		Tall
	}

	public Animator anim;

	public bool female;

	public BodyType bodySize;

	public string nameID;

	public string nameID2;

	[Range(0f, 1f)]
	public float bodyHue;

	/// <summary>
	/// Saturation and value are offsets from -1 to 1, while hue stays in 0 to 1.
	/// </summary>
	[Range(-1f, 1f)]
	public float bodySaturation;

	[Range(-1f, 1f)]
	public float bodyValue;

	[Range(0f, 1f)]
	public float clothesHue;

	[Range(-1f, 1f)]
	public float clothesSaturation;

	[Range(-1f, 1f)]
	public float clothesValue;

	public int matIndex;

	public Renderer mr;

	public MaterialPropertyBlock mpb;

	public bool validate;

	public EyeTracker eyeTracker;

	[Range(0f, 1f)]
	public float pupilDilation;
}
