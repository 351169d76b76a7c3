/*
 * Runs GameManager's FixedUpdate once per rendered frame from LateUpdate, then applies its time
 * scale.
 */
using UnityEngine;

public class GameManagerLateUpdater : MonoBehaviour
{
    public void LateUpdate()
    {
        GameManager.instance.FixedUpdate();
        Time.timeScale = GameManager.GetTimeScale();
    }
}
