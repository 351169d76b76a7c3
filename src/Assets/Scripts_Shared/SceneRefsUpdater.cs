/*
 * Keeps one SaveStateObjectManager per scene in a static list and records the SaveStateIDs
 * registered with it; because of ExecuteAlways this also works in edit mode. GetManagerForScene
 * looks in the list first, then among loaded active objects, and otherwise creates a manager in
 * that scene.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteAlways]
public class SaveStateObjectManager : MonoBehaviour {
    public static List<SaveStateObjectManager> ALL_MANAGERS = new();
    [ReadOnly] public List<SaveStateID> registeredIDs = new();

    public void TryAddToList() {
        var thisScene = this.gameObject.scene;
        // A second manager in the same scene is not added to the list.
        if(SaveStateObjectManager.TryGetManagerFromList(thisScene)) return;
        SaveStateObjectManager.ALL_MANAGERS.Add(this);
    }
    
    public void OnEnable() {
        this.TryAddToList();
    }

    public void OnDisable() {
        SaveStateObjectManager.ALL_MANAGERS.Remove(this);
    }

    public static SaveStateObjectManager TryGetManagerFromList(Scene scene) {
        return SaveStateObjectManager.ALL_MANAGERS.FirstOrDefault(man => man.gameObject.scene == scene);
    }
    
    public static SaveStateObjectManager GetManagerForScene(Scene scene) {
        SaveStateObjectManager ifHas = SaveStateObjectManager.TryGetManagerFromList(scene);
        if(ifHas) return ifHas;

        SaveStateObjectManager[] allLoaded = Object.FindObjectsOfType<SaveStateObjectManager>(false);
        foreach(SaveStateObjectManager current in allLoaded) {
            if(current.gameObject.scene == scene) { return current; }
        }

        // A new GameObject starts in the active scene, so it is moved to the requested scene.
        GameObject gameObject = new () { name = "SaveStateID_Register" };
        SceneManager.MoveGameObjectToScene(gameObject, scene);

        return gameObject.AddComponent<SaveStateObjectManager>();
    }

    public void TryRegisterID(SaveStateID id) {
        int index = this.registeredIDs.FindIndex(find => {
            if(find == null) return false;
             
            // A duplicate matches by reference or by equal idString; null entries are skipped.
            return find == id || find.idString == id.idString;
        });
        
        if(index >= 0) {
            return;
        }

        this.registeredIDs.Add(id);
    }

    public void TryUnRegisterID(SaveStateID id) {
        // Removal matches by reference only, unlike registration.
        this.registeredIDs.Remove(id);
    }
}
