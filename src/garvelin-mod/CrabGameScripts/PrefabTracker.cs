/*
 * Static registry that counts prefab instances by name across scenes. AddTrackedPrefab creates an
 * entry on first sight, adds the amount and lists each scene once; ClearAllTracking empties the
 * registry.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class PrefabTracker : MonoBehaviour
{
    public static List<TrackedPrefab> allTrackedPrefabs = new();

    public class TrackedPrefab
    {
        public string prefabName;
        public List<string> levels;
        public int totalCount;

        public void AddToTrack(int amount, string sceneTracked)
        {
            totalCount += amount;
            TrackScene(sceneTracked);
        }

        public void TrackScene(string sceneName)
        {
            // A scene tracked twice stays listed once, while totalCount still grows each time.
            if (!levels.Contains(sceneName)) levels.Add(sceneName);
        }

        public static void AddTrackedPrefab(string gameObjectName, int amount, string sceneTracked)
        {
            // Matching is by exact name, and the first entry with that name wins.
            var prefabIndex = allTrackedPrefabs.FindIndex(prefab => prefab.prefabName == gameObjectName);

            if (prefabIndex < 0) {
                var newTrackedPrefab = new TrackedPrefab {
                    prefabName = gameObjectName, levels = new List<string>(), totalCount = 0
                };

                // The new entry's index is the count before adding, so the lookup below finds it.
                prefabIndex = allTrackedPrefabs.Count;

                allTrackedPrefabs.Add(newTrackedPrefab);
            }

            var found = allTrackedPrefabs[prefabIndex];
            found.AddToTrack(amount, sceneTracked);
        }

    }
    
    public static void ClearAllTracking()
    {
        allTrackedPrefabs?.Clear();
    }
}
