/*
 * Shakes the camera on landing: each frame it compares the player's grounded flag with the last
 * frame's, and on a change from false to true it completes any running camera tweens and starts a
 * quarter-second harmonic shake.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
using JetBrains.Annotations;

public class PlayerDead : MonoBehaviour {
    // Start is called before the first frame update
    public Player p;
    public void Start() {
        p = Player.instance;
    }

    // Update is called once per frame
    public bool wasOnGround = false;
    public void Update() {
        if (!wasOnGround && p.onGround) {
            Camera.main.transform.DOKill(true);
            Camera.main.transform.DOShakePosition(.25f, .25f, 15, 25, false, false, ShakeRandomnessMode.Harmonic).OnComplete(delegate {
            });
        }
        wasOnGround = p.onGround;
    }
    /// <summary>
    /// Needs the player to be grounded with a 2D speed of 1 or less, so a grounded player moving at
    /// 1.5 reads false.
    /// </summary>
    public bool visuallyGrounded => p.onGround && p.GetComponent<Rigidbody2D>().velocity.magnitude <= 1f;
}
