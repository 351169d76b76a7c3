using UnityEngine;

// A place in a cutscene's content; active while its cutscene plays.
public class CutsceneSpot : MonoBehaviour
{
	public CutsceneContent content;

	public bool active { get { return content != null && content.cutsceneRunning; } }

	public void Awake()
	{
		content = GetComponentInParent<CutsceneContent>();
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDestroy()
	{
	}
}
