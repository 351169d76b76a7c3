using UnityEngine;

/// <summary>
/// The exploration HUD's corners that hold tutorials: popups bottom right, side prompts top right.
/// </summary>
public class ExplorationCanvas : MonoBehaviour
{
    public static ExplorationCanvas current;

    public GameObject bottomRightTutorials;
    public GameObject topRightTutorials;

    public bool bottomRightTutorialsActive
    {
        get
        {
            return bottomRightTutorials.activeSelf;
        }
        set
        {
            bottomRightTutorials.SetActive(value);
        }
    }

    public bool topRightTutorialsActive
    {
        get
        {
            return topRightTutorials.activeSelf;
        }
        set
        {
            topRightTutorials.SetActive(value);
        }
    }

    public void Awake()
    {
        current = this;
    }
}
