using TimelineActions;
using UnityEngine;

public class ComboShell : MonoBehaviour
{
    public void Start()
    {
        var collect = GetComponent<ShellCollectable>();
        if(gameObject.scene.isLoaded)
        {
            if(PlayerMonoBehaviour.player && DialogueManager.main)
            {
                PreCollectable.Spawn(gameObject, Vector3.zero, collect);
                Destroy(gameObject);
            }
        }
    }

    public void Update()
    {
        if (PlayerMonoBehaviour.player.comboShell == null)
            return;
        if (SceneCameraManager.instance.activeSceneCamera == null)
            transform.position = PlayerMonoBehaviour.player.comboShell.transform.position;
        else
            transform.position = SceneCameraManager.instance.activeSceneCamera.transform.position;

        transform.rotation = PlayerMonoBehaviour.player.comboShell.transform.rotation;
    }
}
