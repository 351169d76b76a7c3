/*
 * Declares the Inspector-wired references for a shell stats popup: name, health bar and texts,
 * damage reduction, weight, three extra stats, an active ability, comparison arrows and their
 * colors. Every member is a public field and there are no methods, so the class carries no
 * behaviour of its own.
 */
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShellPopup : MonoBehaviour
{
	public GameObject popup;

	public TextMeshProUGUI nameText;

	public Image shellHealthBar;

	/// <summary>
	/// Gradient is serializable in Unity, so its color keys are set in the Inspector; nothing in
	/// this class evaluates it.
	/// </summary>
	public Gradient shellHealthColorGradient;

	public TextMeshProUGUI shellHealthText;

	public TextMeshProUGUI shellMaxHealthText;

	public TextMeshProUGUI damageReductionText;

	public Image damageReductionImage;

	public TextMeshProUGUI weightText;

	public Image weightImage;

	public Image newShellImage;

	public TextMeshProUGUI atkStatText;

	public TextMeshProUGUI msgStatText;

	public TextMeshProUGUI resStatText;

	public Image atkStatImage;

	public Image msgStatImage;

	public Image resStatImage;

	public TextMeshProUGUI activeAbilityText;

	public Image activeAbilityImage;

	public GameObject shellAbility;

	public Image shellIcon;

	public Transform umamiCostsTransform;

	public Image defArrow;

	public Image weightArrow;

	public Image extraStatsArrow;

	public Image healthArrow;

	public Color arrowGreen;

	public Color arrowRed;

	public Color worseColor;

	public Color betterColor;

	public Color equalColor;

	public Shell currentShell;

	public RectTransform rect;

	public bool snapToShellPosition;

	public bool setPosition;

	public UIThumbnailWindow thumbnailWindow;
}
