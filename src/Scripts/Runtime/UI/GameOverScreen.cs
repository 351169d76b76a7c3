/*
 * Holds the game-over option objects and reveals them in sequence; Update does nothing.
 */
using System.Collections;
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
    public GameObject[] options;
    public float optionDelay = 0.5f;

    public void Update()
    {

    }

    // Shows the game-over choices one after the other.
    public IEnumerator PrintOptions()
    {
        foreach (GameObject option in options)
        {
            // Realtime delay, so reveals proceed at timeScale 0.
            yield return new WaitForSecondsRealtime(optionDelay);
            option.SetActive(true);
        }
    }
}
