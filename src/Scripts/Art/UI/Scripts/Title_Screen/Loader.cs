/*
 * Boots play from the title screen. Loader survives scene loads and runs Initial, which shows the
 * loading screen around LoadFirstLevel. That routine may fill and autosave a new file, loads the
 * first scene alone, creates the player and, for a saved file, re-equips its stowaways. The static
 * helpers beside it hold load counters and boot flags, write the autosave and last-slot file,
 * preload every slot and load one by path.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    public static Loader instance;
    public static bool hasLoaded;
    public string firstScene = "Tutorial";
    public Vector3 spawnPosition;

    public void Awake()
    {
        instance = this;
        // Kept across loads, so coroutines started on it outlive the Single-mode scene swap.
        DontDestroyOnLoad(gameObject);
    }

    public Coroutine StartLoadCoroutine(IEnumerator routine)
    {
        // Cleared on every start, before the routine runs.
        hasLoaded = false;
        return StartCoroutine(routine);
    }

    // Shows the loading screen, loads the first level and creates the player in it.
    public IEnumerator Initial()
    {
        bool done = false;
        // The callback sets done when the loading screen finishes, and the wait below holds
        // Initial until then.
        LoadingScreen.instance.Load(false, () => done = true, new[] { LoadFirstLevel() }, 0);
        yield return new WaitUntil(() => done);
    }

    IEnumerator LoadFirstLevel()
    {
        // StartScreen's chosen scene wins if it is set and non-empty; otherwise firstScene is
        // used.
        string scene = StartScreen.instance != null && !string.IsNullOrEmpty(StartScreen.instance.sceneToLoad) ? StartScreen.instance.sceneToLoad : firstScene;
        // A new game's file is filled and saved, as the very first new game's is, before its first level wakes and reads it
        if (BootSave.needsPopulate)
        {
            BootSave.needsPopulate = false;
            CrabFile.current.NewGameInitial();
            ExtStaticSave.AutosaveNoLastPos();
        }
        // These lines bracket the async load; the count drops only once isDone is true, so a load
        // shows as in progress meanwhile.
        LoadScene.numOfScenesCurrentlyLoading++;
        AsyncOperation op = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Single);
        yield return new WaitUntil(() => op.isDone);
        LoadScene.numOfScenesCurrentlyLoading--;
        // Looked up after the load, so it belongs to the new scene; if there is none, the player
        // gets spawnPosition, facing world forward.
        PlayerSpawnPoint spawn = FindObjectOfType<PlayerSpawnPoint>();
        if (CrabFile.current.isNewGame)
        {
            GameManager.instance.CreatePlayer(spawn != null ? spawn.transform.position : spawnPosition, spawn != null ? spawn.transform.forward : Vector3.forward);
        }
        else
        {
            // A saved file comes back where a respawn would put it: its rested shell, else its saved place
            GameManager.SpawnData place = GameManager.instance.SpawnAtShell();
            // With no rested shell, the saved world place is used.
            if (place.mss == null)
            {
                place = GameManager.instance.SpawnAtWorldIndex();
            }
            GameManager.instance.CreatePlayer(place.spawnPoint, place.spawnForward);
            // and wears again the stowaways it wore, each in its own slot
            PassengerManager passengers = PassengerManager.instance;
            for (int i = 0; i < CrabFile.current.inventoryData.equippedStowaways.Length; i++)
            {
                // Pads the list with nulls so slot i exists: starting empty, three slots add one
                // null per pass.
                while (passengers.activeStowaways.Count <= i)
                {
                    passengers.activeStowaways.Add(null);
                }
                StowawayCollectable stowaway = InventoryData.LookupEquippedStowaway(i);
                if (stowaway != null)
                {
                    passengers.EquipPassenger(stowaway, i, false);
                }
            }
        }
        // A new game opens on the level's intro cutscene
        IntroCutscene intro = FindObjectOfType<IntroCutscene>();
        if (BootSave.needsIntro && intro != null)
        {
            intro.OnSceneLoaded();
        }
        // Cleared even when no intro was found, so a later load won't play it unless the flag is
        // set again.
        BootSave.needsIntro = false;
        Debug.Log("Loaded " + scene + " and created the player");
    }
}

public static class LoadScene
{
    public static bool playerIsOnTrain;
    public static int numOfScenesCurrentlyLoading;
    public static int finishedLoads;

    public static void Finished(int stage)
    {
        finishedLoads++;
        LoadingScreen.lastFinishedLoading = Time.time;
    }
}

public partial class Cutscene
{
    public static int menuSetting;
    public static bool initialCutscene;
}

public static class BootSave
{
    public static bool needsIntro, needsPopulate;
}

public class PlatformCalls
{
    public static PlatformCalls instance = new PlatformCalls();

    public string DefaultSaveLocation()
    {
        return SaveDataMgr.saveFolder + "/";
    }

    public void CheckSaveFolderExists()
    {
        Directory.CreateDirectory(SaveDataMgr.saveFolder);
    }

    public void WriteLastSlot(string kind, string slotPath)
    {
        // For kind "Auto" this writes Last_Auto_File.txt in the save folder, holding the slot
        // path.
        File.WriteAllText(DefaultSaveLocation() + "Last_" + kind + "_File.txt", slotPath);
    }
}

public static class ExtStaticSave
{
    public const int AUTO_SLOT = 0;

    public static void AutosaveNoLastPos()
    {
        // Saves the current file to slot 0, then records that slot's path as the last autosave.
        SaveDataMgr.Save(CrabFile.current, AUTO_SLOT);
        PlatformCalls.instance.WriteLastSlot("Auto", SaveDataMgr.GetSavePath(AUTO_SLOT));
    }
}

public static class PreloadSlots
{
    public static readonly CrabFile[] slots = new CrabFile[SaveDataMgr.SLOT_COUNT];

    public static IEnumerator PreloadAllSlots()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = SaveDataMgr.Load(i);
            yield return null;
        }
        if (StartScreen.instance != null)
        {
            // If slots 0 and 2 load and the rest are null, saveFileCount is 2.
            StartScreen.instance.saveFileCount = slots.Count(s => s != null);
            StartScreen.instance.SetContinueButton();
        }
    }
}

public class SaveFileDatabase
{
    public static SaveFileDatabase instance = new SaveFileDatabase();

    public IEnumerator LoadFromSlot(string slotPath)
    {
        // Takes the path's trailing digits as the slot: "slot12" gives 12; a path with no trailing
        // digit makes int.Parse throw.
        int slot = int.Parse(new string(slotPath.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray()));
        CrabFile file = SaveDataMgr.Load(slot);
        // One frame passes before a loaded file is applied; a null file does nothing.
        yield return null;
        if (file != null)
        {
            file.Load();
            StartScreen.Load(false);
        }
    }
}

public class InputController : MonoBehaviour
{
    public static InputController instance;
    public Vector3 playerDirection;

    public void Awake()
    {
        instance = this;
    }

    public static bool WasAccepted()
    {
        // True only in the frame that Return or Space goes down.
        return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space);
    }
}

public class AudioStuff : MonoBehaviour
{
    public static AudioStuff instance;

    public void Awake()
    {
        instance = this;
    }

    public void Play2D(string sound, string folder)
    {
        // No separator is added: folder "UI/" and sound "Click" give "event:/UI/Click".
        FMODUnity.RuntimeManager.PlayOneShot("event:/" + folder + sound);
    }
}
