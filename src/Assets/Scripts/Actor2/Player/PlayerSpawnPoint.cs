/*
 * Places the player at this object's position, either in Start when autoSpawnPlayerHere is set or
 * from the inspector button. When the player wears a shell, it also flashes a shell-colored
 * vignette on the global post-process volume.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;

public class PlayerSpawnPoint : MonoBehaviour {
    public bool autoSpawnPlayerHere;

    public void Start() {
        if (autoSpawnPlayerHere) MovePlayerToSpawnPoint();
    }
    [Button]
    public void MovePlayerToSpawnPoint() {
        Player.instance.transform.position = transform.position;

        if (Player.instance != null) {
            if (Player.instance.shell != null) {
                PostProcessVolume volume = GameObject.Find("Global Post Process").GetComponent<PostProcessVolume>();
                Vignette vignette;
                volume.profile.TryGetSettings(out vignette);
                vignette.active = true;
                vignette.opacity.value = 1f;
                // The palette key is the shell's name plus "Prime". The center then tweens to
                // (0.5, 0.5) over 1.75 seconds, after which the vignette is switched off again.
                vignette.color.value = ColorPalette.main.colorByName[Player.instance.shell.name + "Prime"];
                DOTween.To(() => vignette.center.value, (x) => vignette.center.value = x, new Vector2(0.5f, 0.5f), 1.25f + .5f).SetEase(Ease.OutElastic).OnComplete(delegate { vignette.active = false; });
            }
        }
    }
}
