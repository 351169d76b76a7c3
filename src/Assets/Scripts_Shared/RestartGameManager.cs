/*
 * Restart helpers: a singleton set up by Init, Awake and the instance lookup, plus static calls
 * that destroy manager components, reload the active scene or load the title scene.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.SceneManagement;

public class RestartGameManager : MonoBehaviour {

    public GameObject gameManagerPrefab;
    public GameObject uiManagerPrefab;

    public static RestartGameManager _instance;

    [Button]
    public void Init() {
        // The first object to run Init becomes the instance; later ones destroy their own
        // GameObject.
        if(RestartGameManager._instance == null) {
            RestartGameManager._instance = this;
        } else {
            Destroy(this.gameObject);
        }
    }

    [Button]
    public static void ResetManagers() {
        EntityManager ent = EntityManager.instance;
        if(ent != null) {
            // Destroys the components, not their GameObjects. StatsManager is destroyed only when
            // an EntityManager exists.
            DestroyImmediate(ent, true);
            DestroyImmediate(StatsManager.instance, true);
        }

        DestroyImmediate(PostProcessManager.instance, true);
        DestroyImmediate(PassengerManager.instance, true);
        
        GUIManager.instance.gameObject.damp_destroy(1.5f);
    }

    public static RestartGameManager instance {
        get {
            if (RestartGameManager._instance == null) {
                RestartGameManager._instance = Object.FindObjectOfType<RestartGameManager>(true);
            }

            return RestartGameManager._instance;
        }
        set => RestartGameManager._instance = value;
    }

    public void Awake() {
        RestartGameManager.instance = this;
    }

    public static IEnumerator RestartGameRoutine() {
        if(Time.timeScale == 0f) {
            Time.timeScale = 1f;
        }

        if(GUIManager.instance != null) {
            // Moving the GUI into the active scene lets the single-mode reload below unload it
            // along with everything else.
            SceneManager.MoveGameObjectToScene(GUIManager.instance.gameObject, SceneManager.GetActiveScene());
        }

        if(MixtapeLoaderCustom.instance == null || MixtapeLoaderCustom.instance.CurrentLevel == 0) {
            // reset_t is cleared only when there is no level loader or the current level is 0.
            player_attack.reset_t = 0L;
        }

        // Reloads the current scene by its build index.
        AsyncOperation op = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);

        yield return new WaitUntil(() => op.isDone);
    }

    public static void ReturnToTitle() {
        SceneManager.LoadScene("Bath");
    }

}
