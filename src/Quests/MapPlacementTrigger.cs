/*
 * An interactable point where the player places map pieces. It is usable only while an unplaced
 * piece exists. Interact marks which piece to place from the current progress zone, then
 * PlaceNextPiece reveals it and sets its MapPieceTracker flag. The scene routine counts the
 * placement and sets audio parameters after 15 real seconds. RevealPiece writes the piece number
 * to the save's mapMode and updates the map material. When the trigger is re-enabled,
 * UpdateShownPieces replays reveals for flags already set, which then take the already-revealed
 * path.
 */
using static AudioManager;
using PersistentValues;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapPlacementTrigger : InteractableEntity
{
    public GameObject flotsamPiece;
    public GameObject pagurusPiece;
    public GameObject finalPiece;
    public Transform vfx;
    public GameObject[] pieceOrder;
    public bool placingGrove;
    public bool placingFlotsam;
    public bool placingPagurus;

    public override bool interactable
    {
        get
        {
            return currentlyInteractable && playerHasUnplacedMapPiece;
        }
    }

    public override void Interact()
    {
        // IceBridge maps to flotsam, Crag to pagurus and Raycaster to grove. Other zones set no
        // flag, and a flag stays set once true.
        switch(ProgressPoint.currentProgressZone)
        {
            case NitroliteParentReader.ProgressionZone.IceBridge:
                placingFlotsam = true;
                break;
            case NitroliteParentReader.ProgressionZone.Crag:
                placingPagurus = true;
                break;
            case NitroliteParentReader.ProgressionZone.Raycaster:
                placingGrove = true;
                break;
        }
        PlaceNextPiece();
        StartCoroutine(MapPlacementSceneRoutine());
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Shown pieces are refreshed only once a save file is loaded.
        if(CrabFile.current != null) 
            UpdateShownPieces();
    }

    public override void Start()
    {
        base.Start();
    }

    public void UpdateNextPiece()
    {
        // Advances the index up to the last entry of pieceOrder. With three entries it goes 0, 1,
        // 2, and later calls refresh the shown pieces instead.
        if(MapPieceTracker.main.currentMapIndex < pieceOrder.Length - 1)
            MapPieceTracker.main.currentMapIndex++;
        else
            UpdateShownPieces();
    }

    public void PlaceNextPiece()
    {
        // The else-if chain places at most one piece per call: the first of flotsam, pagurus or
        // grove whose flag is set and not yet tracked.
        if(placingFlotsam && !MapPieceTracker.main.flotsam)
        {
            MapPieceTracker.main.flotsam = true;
            RevealFlotsam();
        }
        else if(placingPagurus && !MapPieceTracker.main.pagurus)
        {
            MapPieceTracker.main.pagurus = true;
            RevealPagurus();
        }
        else if(placingGrove && !MapPieceTracker.main.grove)
        {
            MapPieceTracker.main.grove = true;
            RevealFinal();
        }
    }

    public IEnumerator MapPlacementSceneRoutine()
    {
        vfx.gameObject.SetActive(false);
        ProgressPoint.placedMapPieces++;
        UpdateNextPiece();

        GUIManager.instance.isPaused = false;

        GameObject pickup = GameObject.Find("(FTUE) Map Pickup Intro");
        if(pickup != null)
            Destroy(GameObject.Find("(FTUE) Map Pickup Intro"));

        // Waits 15 real seconds, so the audio parameters below change after the scene plays even
        // when time is scaled.
        yield return new WaitForSecondsRealtime(15f);

        GUIManager.instance.isPaused = false;
        SetParameter("targetEquilibrium", 0);
        SetParameter("eq0Count", 2);
    }

    public void DeactivateInteractable()
    {
        currentlyInteractable = false;
        vfx.gameObject.SetActive(false);
    }

    public void UpdateShownPieces()
    {
        if(MapPieceTracker.main.flotsam) RevealFlotsam();
        if(MapPieceTracker.main.pagurus) RevealPagurus();
        if(MapPieceTracker.main.grove) RevealFinal();
    }

    /// <summary>
    /// Static, so it reads only ProgressPoint's count and not any trigger's own state.
    /// </summary>
    public static bool playerHasUnplacedMapPiece
    {
        get
        {
            return ProgressPoint.UnplacedMapPieces() > 0;
        }
    }

    public void RevealFlotsam()
    {
        StartCoroutine(RevealPiece(flotsamPiece, 1));
        MapPieceTracker.main.flotsam = true;
    }

    public void RevealPagurus()
    {
        StartCoroutine(RevealPiece(pagurusPiece, 2));
        MapPieceTracker.main.pagurus = true;
    }

    public void RevealFinal()
    {
        StartCoroutine(RevealPiece(finalPiece, 3));
        MapPieceTracker.main.grove = true;
    }

    public IEnumerator RevealPiece(GameObject go, int pieceNumber)
    {
        yield return new WaitUntil(() => CrabFile.current != null);
        // mapMode holds the highest revealed piece number, 1 to 3. With mapMode 2, pieces 1 and 2
        // count as already revealed.
        bool alreadyRevealed = CrabFile.current.GetInt("mapMode") >= pieceNumber;

        if(!alreadyRevealed)
        {
            // The final piece hides the given object and sets the equilibrium audio parameters.
            if (pieceNumber == 3)
            {
                SetParameter("targetEquilibrium", 2);
                SetParameter("eq2Count", 2);
                go.SetActive(false);
            }
            yield return new WaitUntil(() => CrabFile.current != null);
            // Stores the new piece number, saves, then updates the map material and progress
            // values.
            CrabFile.current.SetInt("mapMode", pieceNumber);
            SaveDataMgr.SaveGameData();
            MapManager.main.patchMaterial.SetInt("_areaDisplay", pieceNumber);
            MapManager.main.UpdateFloorMaterial();
            ProgressManager.Instance.UpdateValues(true, false, false);
        }
        else
        {
            // Already-revealed pieces only reapply the material. This waits for the map manager
            // and its material, with a half-second delay.
            yield return new WaitUntil(() => MapManager.main != null);
            yield return new WaitForSecondsRealtime(0.5f);
            if (pieceNumber == 3)
            {
                SetParameter("targetEquilibrium", 2);
                go.SetActive(false);
            }
            yield return new WaitUntil(() => MapManager.main.patchMaterial != null);
            MapManager.main.patchMaterial.SetInt("_areaDisplay", pieceNumber);
            MapManager.main.UpdateFloorMaterial();
        }
    }
}
