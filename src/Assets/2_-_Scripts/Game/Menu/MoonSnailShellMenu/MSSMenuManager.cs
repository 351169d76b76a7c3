using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

    public override void Awake()
    {
        if(isDebug)
            print(DisabledFlags.GameOrCutsceneUnpausable());
        ActivityManager.EnterImmediate(ActivityManager.Type.MSS_MENU);
    }

    public void OnEnable()
    {
        base.OnEnable();
        MenuGhost ghost = Instantiate(GameResources.instance.mssMenuGhost, transform);
        teleportPanel.ghosts.Add(ghost);
        ghost.teleportPanel = teleportPanel;
    }
    public bool CanLevelUp()
    {
        return PersistenceManager.data.fish >= levelPanel.totalBuyCost;
    }
    public void AnimateMssPanelsIn()
    {
        mainPanel.localPosition = new Vector3(0, 100, 0);
        Tween.stopAllWithContainer(mainPanel.gameObject);
        Tween.AnchoredPosition(mainPanel, Vector2.zero, 0.6f, Ease.Mode.EaseOutQuad, 0, 0, true, false, Tween.TimeType.Unscaled);
        selectedButton.Select();
    }
    public void SetTitle(string subtitle, string title)
    {
        this.subheader.SetKey(subtitle);
        this.header.SetKey(title);
    }

    public override IEnumerator CustomCloseRoutine()
    {
        RecalculateStats.GetInstance().Recalculate();
        ActivityManager.Exit();
        DialogueManager.LoadSavedDialogue(new string[] { "resources/mssmenu/ms_team" }, false);
        yield return base.CustomCloseRoutine();
    }
}
