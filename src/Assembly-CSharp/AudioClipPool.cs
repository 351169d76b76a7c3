/*
 * Request first drops destroyed entries from the shared static list, then reuses any member whose
 * source is not playing, or else makes a new persistent object with its own AudioSource.
 * PlayClipAtPoint then moves it, looks up the stored clip name in the given table, resets the
 * pitch and plays it. The member is free again once its clip stops.
 */
using System.Collections.Generic;
using UnityEngine;

// Pooled AudioSources: Request(name) hands out an idle one to play the clip of that name from a sound table
public class AudioClipPool : MonoBehaviour
{
    static readonly List<AudioClipPool> pool = new List<AudioClipPool>();
    public string clipName;
    public AudioSource source;

    public static AudioClipPool Request(string clipName)
    {
        // Destroyed components compare equal to null in Unity, so they are removed before Find
        // reads p.source.
        pool.RemoveAll(p => p == null);
        AudioClipPool free = pool.Find(p => !p.source.isPlaying);
        if (free == null)
        {
            free = new GameObject("AudioClipPool").AddComponent<AudioClipPool>();
            free.source = free.gameObject.AddComponent<AudioSource>();
            DontDestroyOnLoad(free.gameObject);
            pool.Add(free);
        }
        free.clipName = clipName;
        return free;
    }

    public AudioSource PlayClipAtPoint(SoundDB.SoundTable table, Vector3 position, bool dontDestroyOnLoad = true)
    {
        // When false, the object goes back into the active scene and is destroyed when that scene
        // unloads; the next Request prunes its null entry.
        if (!dontDestroyOnLoad) UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(gameObject, UnityEngine.SceneManagement.SceneManager.GetActiveScene());
        transform.position = position;
        source.clip = table.Get(clipName);
        source.pitch = 1;
        source.Play();
        return source;
    }
}
