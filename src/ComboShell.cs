/*
 * In a loaded scene where both the player and the dialogue manager exist, Start replaces this
 * object with a PreCollectable spawned from it. Otherwise, Update keeps it on the player's combo
 * shell every frame.
 */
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
        if (!Player.instance || Player.instance.comboShell == null)
            return;
        // When a timeline camera exists, it overrides the position but not the rotation.
        if (CameraController.instance._timelineCamera == null)
            transform.position = Player.instance.comboShell.transform.position;
        else
            transform.position = CameraController.instance._timelineCamera.transform.position;

        transform.rotation = Player.instance.comboShell.transform.rotation;
    }
}
