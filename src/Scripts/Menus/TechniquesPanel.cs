/*
 * A MenuElement subclass that adds no members of its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class TechniquesPanel : MenuElement {
}
