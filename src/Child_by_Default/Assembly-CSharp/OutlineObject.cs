/*
 * Enabled instances add themselves to the static all list and leave it when disabled; that list is
 * what Jukebox scans for targets. outline is a plain flag cleared by OutlineDisable and toggled by
 * Flicker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// An outlined object: enemies the player can drink umami from, pickups...
public class OutlineObject : MonoBehaviour
{
    [Serializable]
    public class EnemyAttributes
    {
        public int highestPriorityLevel;
        public float umami;

        public void StealUmami(Player player)
        {
            // Hands over the whole store and then empties it, so a second steal adds 0.
            player.ChangeUmami(umami);
            umami = 0f;
        }
    }

    public static readonly List<OutlineObject> all = new List<OutlineObject>();
    public bool outline = true;
    public EnemyAttributes enemyAttributes = new EnemyAttributes();

    public void OnEnable()
    {
        all.Add(this);
    }

    public void OnDisable()
    {
        all.Remove(this);
    }

    public void OutlineDisable()
    {
        outline = false;
    }

    public void Flicker()
    {
        StartCoroutine(FlickerRoutine());
    }

    IEnumerator FlickerRoutine()
    {
        // Six toggles 0.05 s apart take about 0.3 s and, being an even count, leave outline as it
        // started.
        for (int i = 0; i < 6; i++)
        {
            outline = !outline;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
