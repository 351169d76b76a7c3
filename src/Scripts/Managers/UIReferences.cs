/*
 * Holds scene UI references behind a static instance set in Awake. menuWindowManager is not
 * stored; it is read from GUIManager.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIReferences : MonoBehaviour
{
	public static UIReferences instance;

	public Image blackImage;
	public GameObject compassUI;
	public GameObject godmodeText;
	public ControlsTutorialTextController controlsTutorialText;
	public SaveIndicatorController saveIndicatorController;
	public GUIManager menuWindowManager { get { return GUIManager.instance; } }

	public void Awake()
	{
		instance = this;
	}
}
