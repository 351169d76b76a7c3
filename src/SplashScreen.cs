/*
 * Releasing Enter calls Load, which does nothing once the start buttons are showing. In the
 * build-index-0 scene it reveals the start buttons, selects the flagged one and records this
 * object as previousSelectedObject; in any other scene it starts a game at once.
 */
using UnityEngine;
using TMPro;
public class SplashScreen : MenuWindow
{
    public string sceneToLoad = "Tutorial";
    public Animator splashAnimator;
    public string verb = "find";
    public TextMeshProUGUI areaText;
    public MenuWindow startButtons;
    public int levelIndex;
    public CrabFile[] crabFiles;
    public void Start()
    {
        startButtons.gameObject.SetActive(false);
    }
    public void Update()
    {
        if(Input.GetKeyUp(KeyCode.Return))
        {
            Load();
        }
    }
    public void Load()
    {
        if(startButtons.gameObject.activeSelf) return;
        if (gameObject.scene.buildIndex == 0)
        {
            startButtons.gameObject.SetActive(true);
            startButtons.GetComponentInChildren<ButtonFlag>().button.gameObject.GetComponent<UnityEngine.UI.Button>().Select();
            startButtons.previousSelectedObject = gameObject;
        }
        else
        {
            NewGame();
        }
    }

    public void Activate(StartScreen startScreen)
    {
        gameObject.SetActive(true);
        startButtons = startScreen.startWindow;
    }

    public void NewGame()
    {
        // Falls back to a new CrabFile(true) when no current file is set.
        StartScreen.instance.PlayGameWithFile(CrabFile.current ?? new CrabFile(true));
    }
}
