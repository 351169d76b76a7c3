/*
 * Fills the body text with developer data while god mode is on, and blanks both text fields
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using TMPro;

public class GodmodeReadout : MonoBehaviour
{
    public TextMeshProUGUI header;
    public TextMeshProUGUI body;

    public void SetUI(){
        if(!GameManager.instance.godMode){
            header.text = "";
            body.text = "";
            return;
        }

        // Only the first entry the dictionary enumerates is logged into the body, because the loop
        // breaks after one pass.
        foreach(KeyValuePair<GameData.ReadoutCategory, GameData.DevData> p in GameData.instance.categoryData){
            SetBody(GameData.instance.categoryData[p.Key].Log());
            break;
        }
    }

    /// <summary>
    /// Checks god mode itself, so text passed in directly still leaves both fields blank when god
    /// mode is off.
    /// </summary>
    public void SetBody(string bodyText){
        if(!GameManager.instance.godMode){
            header.text = "";
            body.text = "";
            return;
        }

        body.text = bodyText;
    }
}
