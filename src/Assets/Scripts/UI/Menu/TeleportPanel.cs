/*
 * A menu window that remembers a chosen zone and moves the player to that zone's moon snail shell.
 * SelectZone turns an int into a ZoneSelection and stores it in the shared currentSelection field.
 * Teleport later reads that field to find the matching shell, so SelectZone must run first for any
 * destination other than the default.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using Gameplay.Checkpointing;
using NaughtyAttributes;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using Menus.Settings;
using TMPro;
using WorldShifting;

public class TeleportPanel : MenuWindow
{
    public TeleportPanel.MssHistory mssHistory;

    /// <summary>
    /// NaughtyAttributes' ReadOnly shows the flag in the Inspector without letting it be edited
    /// there.
    /// </summary>
    [ReadOnly]
    public bool isDebug = false;
    /// <summary>
    /// The default is TheShallows, whose enum value is 1.
    /// </summary>
    public TeleportPanel.ZoneSelection currentSelection = TeleportPanel.ZoneSelection.TheShallows;
    [BoxGroup("Fields")]
    public Image thumbnail;
    [BoxGroup("Fields")]
    public TextMeshProUGUI header;
    [BoxGroup("Fields")]
    public TextMeshProUGUI headerOutline;
    [BoxGroup("Fields")]
    public TextMeshProUGUI description;
    [HideInInspector]
    public GameObject previousZoneButton;
    [BoxGroup("Fields")]
    public CurrencyCounter umamiCrystalTotalCounter;
    [BoxGroup("Fields")]
    public ButtonList mssButtonList;
    public ButtonList zoneButtonList;
    [BoxGroup("Fields")]
    public ButtonFlag[] zoneButtons;
    [BoxGroup("Fields")]
    public MSSShellButton[] mssButtons;

    /// <summary>
    /// Static, so one queued value is shared by every TeleportPanel instance.
    /// </summary>
    public static string queuedChatter;
    public List<MenuGhost> ghosts = new List<MenuGhost>();

    public List<ShopDataBase> shopsToNotify;
    /// <summary>
    /// Sized by MAX (10), giving one slot per enum index from QuickTravel (0) to TrashIsland (9).
    /// </summary>
    public MSSZoneButton[] buttonsInUse = new MSSZoneButton[(int)ZoneSelection.MAX];
    public bool willHaveOffLevelWarning;

    /// <summary>
    /// The int is cast without a range check, so zone 3 stores OpenOcean and 0 stores QuickTravel.
    /// </summary>
    public void SelectZone(int zone)
    {
        currentSelection = (ZoneSelection)zone;
    }

    //Moves the player to the shell of the selection
    public void Teleport()
    {
        // Matches mssNumber against the enum's integer value, so TheShallows finds the shell
        // numbered 1; List.Find returns the first match.
        MoonSnailShell shell = LevelManager.instance.moonSnailShells.Find(x => x.mssNumber == (int)currentSelection);
        // Only the transform position is set, from the shell's spawn transform.
        Player.instance.transform.position = shell.playerSpawnTransform.position;
    }

    /// <summary>
    /// Serializable so Unity can store it as a field value; each list holds one bool per entry, and
    /// nothing here fixes the list lengths.
    /// </summary>
    [Serializable]
    public class MssHistory
    {
        public List<bool> important = new List<bool>();

        public List<bool> shallows = new List<bool>();
        public List<bool> newCarcinia = new List<bool>();

        public List<bool> openOcean = new List<bool>();
        public List<bool> expiredGrove = new List<bool>();

        public List<bool> scuttleport = new List<bool>();
        public List<bool> pinBarge = new List<bool>();

        public List<bool> theUnfathom = new List<bool>();
        public List<bool> theBleachedCity = new List<bool>();

        public List<bool> trashIsland = new List<bool>();
    }

    public enum ZoneSelection
    {
        QuickTravel,
        TheShallows,
        NewCarcinia,
        OpenOcean,
        TheExpiredGrove,
        Scuttleport,
        PinBarge,
        TheUnfathom,
        TheBleachedCity,
        TrashIsland,
        /// <summary>
        /// MAX is not a zone; it is the count of the entries before it.
        /// </summary>
        MAX
    }
}
