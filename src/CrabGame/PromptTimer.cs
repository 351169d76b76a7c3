using UnityEngine;
using UnityEngine.UI;

// The radial timer on a prompt: fills at rateOfFill per second from when it shows.
public class PromptTimer : MonoBehaviour
{
	public Image fill;
	public float rateOfFill = 1f;

	// A prompt that goes by itself once its time is up (not one waiting to be dismissed)
	public const bool FIXED = true;

	public void OnEnable()
	{
		this.fill.fillAmount = 0f;
	}

	public void Update()
	{
		this.fill.fillAmount += this.rateOfFill * Time.unscaledDeltaTime;
	}
}
