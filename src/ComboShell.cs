using TimelineActions;
using UnityEngine;

public class ComboShell : MonoBehaviour
{
    public void Start()
    {
        var collect = GetComponent<ShellCollectable>();
        if(gameObject.scene.isLoaded)
        {
            if(Player.instance && DialogueManager.instance)
            {
                PreCollectable.Spawn(gameObject, Vector3.zero, collect);
                Destroy(gameObject);
            }
        }
    }

    public void Update()
    {
        if (Player.instance.comboShell == null)
            return;
        if (SceneCameraManager.instance.activeSceneCamera == null)
            transform.position = Player.instance.comboShell.transform.position;
        else
            transform.position = SceneCameraManager.instance.activeSceneCamera.transform.position;

        transform.rotation = Player.instance.comboShell.transform.rotation;
    }
}
