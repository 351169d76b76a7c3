/*
 * Gives global access to the scene's AreaManager, hooks it to active-scene changes, and reads the
 * first inventory slot as the umami count.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public partial class AreaManager : MonoBehaviour
{
    public static AreaManager _instance;
    public static AreaManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up again whenever the cached reference is null, including after its
                // object is destroyed.
                _instance = GameObject.FindObjectOfType<AreaManager>();
            }

            return _instance;
        }
    }

    public void Start()
    {
        SceneManager.activeSceneChanged += UpdateScene;
    }

    public static int CountUmami()
    {
        return instance.inventory[0];
    }
}
