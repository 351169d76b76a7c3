/*
 * Top controller of the shell menu. On enable it spawns a menu ghost for the teleport panel; it
 * can slide the main panel in; on close it syncs the player's level, exits the activity and loads
 * dialogue before the base close runs. LevelPanel zeroes its static microplasticGain when a refund
 * ends or is cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MSSMenuManager : MenuWindow
{
    [NaughtyAttributes.ReadOnly] public bool isDebug;

    public TeleportPanel teleportPanel;
    public LevelPanel levelPanel;

    public GameObject teleportButton;
    public MenuWindow shellPanel;
    public EventSystem _eventSystem;
    public LocalizedText header;
    public LocalizedText subheader;
    public RectTransform mainPanel;
    public GameObject exclamation;
    public Image insuredShell;
    public EventSystem eventSystem => _eventSystem;
    public static int microplasticGain;

    /// <summary>
    /// Enters the MSS_MENU activity on wake; the ActivityManager.Exit in CustomCloseRoutine is its
    /// counterpart.
    /// </summary>
    public override void Awake()
    {
        if(isDebug)
            print(GameManager.instance.IsPaused());
        ActivityManager.EnterImmediate(ActivityManager.Type.MSS_MENU);
    }

    /// <summary>
    /// Each enable instantiates the ghost prefab from Resources under this object and links it both
    /// ways with teleportPanel.
    /// </summary>
    public void OnEnable()
    {
        base.Init();
        MenuGhost ghost = Instantiate(Resources.Load<MenuGhost>("UI/MSSMenuGhost"), transform);
        teleportPanel.ghosts.Add(ghost);
        ghost.teleportPanel = teleportPanel;
    }
    public bool CanLevelUp()
    {
        return CrabFile.current.microplastics >= levelPanel.totalBuyCost;
    }
    /// <summary>
    /// Starts the panel 100 units higher and eases it to anchored zero over 0.6 s. DOKill drops any
    /// earlier tween first, and SetUpdate(true) keeps the tween running while time is scaled to
    /// zero.
    /// </summary>
    public void AnimateMssPanelsIn()
    {
        mainPanel.localPosition = new Vector3(0, 100, 0);
        mainPanel.DOKill();
        mainPanel.DOAnchorPos(Vector2.zero, 0.6f).SetEase(Ease.OutQuad).SetUpdate(true);
        GetStartingSelectedObject().Select();
    }
    public void SetTitle(string subtitle, string title)
    {
        this.subheader.SetKey(subtitle);
        this.header.SetKey(title);
    }

    public override IEnumerator CustomCloseRoutine()
    {
        Player.instance.overallLevel = Level.instance.Levelpos;
        ActivityManager.Exit();
        DialogueManager.LoadSavedDialogue(new string[] { "resources/mssmenu/ms_team" }, false);
        yield return base.CustomCloseRoutine();
    }
}
