/*
 * Runs a menu window whose child windows act as tabs, with only the selected tab open. SetTab
 * closes every tab, refreshes the header and arrow labels, then opens the chosen tab. Opening the
 * container always returns to startingTabIndex. The bound left and right actions cycle through the
 * tabs with wrap-around, and the empty FinishClosing stops closing from deactivating the object or
 * restoring the old selection.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using Belvinia;
using UnityEngine.UI;
using Rewired;

public class MenuWindowTabbed : MenuWindow {
    [BoxGroup("Tabbed Menu")]

    public List<MenuWindow> tabs;
    [BoxGroup("Tabbed Menu")]

    public int startingTabIndex;
    [BoxGroup("Tabbed Menu")]

    public string tabLeftAction;
    [BoxGroup("Tabbed Menu")]
    
    public string tabRightAction;
    [BoxGroup("Tabbed Menu")]

    public int currentTabIndex;

    [BoxGroup("Tabbed Menu")]

    public LocalizedText headerText;

    [BoxGroup("Tabbed Menu")]
    
    public LocalizedText leftArrowText;
    
    [BoxGroup("Tabbed Menu")]
    public LocalizedText rightArrowText;

    public void SetTab(int index) {
        // Out-of-range indices are clamped, not wrapped: 7 with 3 tabs selects tab 2.
        index = Mathf.Clamp(index, 0, tabs.Count - 1);
        currentTabIndex = index;
        
        foreach (var t in tabs) {
            t.Close(false);
        }
        
        UpdateTabControls();

        var tab = tabs[currentTabIndex];
        tab.displayName = displayName;
        tab.OpenWindow();
    }

    public override MenuWindow OpenWindow() {

        if (tabs[currentTabIndex] == null) {
            SetTab(startingTabIndex);
        }
        
        foreach (var t in tabs) {
            t.Close(false);
        }
        
        SetTab(startingTabIndex);
        
        return base.OpenWindow();
    }

    public virtual void SwitchTabs(int dir) {
        // C# % keeps the sign, so from tab 0 with dir -1 and 3 tabs the remainder is -1, and the
        // fix-up gives 3 + -1 = 2.
        int nextTabIndex = (currentTabIndex + dir) % tabs.Count;
        
        if (nextTabIndex < 0) {
            nextTabIndex = tabs.Count + dir;
        }
        
        SetTab(nextTabIndex);
    }

    public void TabLeft() {
        SwitchTabs(-1);
    }

    public void TabRight() {
        SwitchTabs(1);
    }
    
    public void UpdateTabControls() {
        if (headerText) {
            headerText.SetText(tabs[currentTabIndex].displayName);
        }

        if (leftArrowText) {
            // Arrow labels name the neighbouring tabs with wrap-around: on tab 0 of 3, left shows
            // tab 2 and right shows tab 1.
            leftArrowText.SetText("<color=white>" + F.Icon(tabLeftAction) + "</color>" + tabs[(currentTabIndex - 1 + tabs.Count) % tabs.Count].displayName + " ");    
        }
        
        if (rightArrowText) {
            rightArrowText.SetText(" " + tabs[(currentTabIndex + 1) % tabs.Count].displayName + "<color=white>" + F.Icon(tabRightAction) + "</color>");    
        }
        
    }

    public override void Update() {
        base.Update();
    }

    public override void UpdateInput() {
        base.UpdateInput();

        if (F.PlayerInputBlocked()) {
            return;
        }
        
        // Close wins over tab switching. Unlike base.UpdateInput, the tab actions are read even
        // when this window is not on top; only the input block stops them.
        if (closePressed) {
            Close(true);
        } else {
            if (ReInput.players.GetPlayer(0).GetButtonDown(tabLeftAction)) {
                TabLeft();
            }
            else if (ReInput.players.GetPlayer(0).GetButtonDown(tabRightAction)) {
                TabRight();
            }
        }

    }

    public override void FinishClosing() {
    }
}
