/*
 * Isolates one cutscene by deactivating scene objects that are not part of it, and records each
 * deactivated object in hiddenObjects so it can be reactivated later. PrepareCutscene fills the
 * list, and Reset (also reached through Disable) walks that same list. A second prepare replaces
 * the list, so Reset undoes only the most recent preparation. In the first two passes, objects
 * under any CutsceneSpot are spared. Spots not listed in the cutscene are then hidden, and NPCs
 * inside listed spots are hidden too.
 */
using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using NaughtyAttributes;
using UnityEngine;

public class CutsceneVisibilityHelper : MonoBehaviour
{
    /// <summary>
    /// Filled by PrepareCutscene and read by Reset; NaughtyAttributes shows it read-only in the
    /// inspector.
    /// </summary>
    [ReadOnly]
    public List<GameObject> hiddenObjects;
    
    /// <summary>
    /// Its cutscene list decides which CutsceneSpots stay active, and its obj becomes the parent of
    /// generated follower spots. Both are read only when hideAllNpcs is on.
    /// </summary>
    public CutsceneContent cutscene;
    /// <summary>
    /// When false, PrepareCutscene only clears hiddenObjects and hides nothing.
    /// </summary>
    public bool hideAllNpcs;
    
    [Button("Prepare Cutscene", EButtonEnableMode.Always)]
    public void PrepareCutscene()
    {
        CutsceneSpot[] spots = FindObjectsOfType<CutsceneSpot>();
        hiddenObjects = new List<GameObject>();

        if (hideAllNpcs)
        {
            foreach (NPC n in FindObjectsOfType<NPC>())
            {
                // An NPC belongs to a spot when it is any descendant of that spot, inactive ones
                // included; such NPCs stay visible in this pass.
                if (!spots.Any(s => s.GetComponentsInChildren<Transform>(true).Any(t => t.gameObject == n.gameObject)))
                {
                    hiddenObjects.Add(n.gameObject);
                    n.gameObject.SetActive(false);
                    
                    if (n.followers != null)
                    {
                        // Each stored follower position gets an empty marker object under the
                        // cutscene's object, and the marker is recorded in hiddenObjects.
                        foreach (Vector3 v in n.followers)
                        {
                            GameObject folSpot = new GameObject();
                            folSpot.name = "Follower spot";
                            folSpot.transform.position = v;
                        
                            folSpot.transform.SetParent(cutscene.obj.transform);
                            hiddenObjects.Add(folSpot);
                        }
                    }
                }
            }
            
            foreach (NPCProgressActivator n in FindObjectsOfType<NPCProgressActivator>())
            {
                // Activators are judged by their parent object, which is what gets hidden; an
                // activator whose parent sits under a spot is kept.
                if (!spots.Any(s => s.GetComponentsInChildren<Transform>(true).Any(t => t.gameObject == n.transform.parent.gameObject)))
                {
                    hiddenObjects.Add(n.transform.parent.gameObject);
                    n.transform.parent.gameObject.SetActive(false);
                }
            }
            
            foreach (CutsceneSpot s in FindObjectsOfType<CutsceneSpot>())
            {
                // Spots are matched by Transform against the cutscene's list; an unlisted spot is
                // hidden along with all its children.
                if (!cutscene.cutscene.Any(t => t == s.transform))
                {
                    hiddenObjects.Add(s.gameObject);
                    s.gameObject.SetActive(false);
                }
                else
                {
                    // NPCs inside a listed spot were spared in the first pass, but here they are
                    // hidden while the spot itself stays active.
                    foreach (NPC n in s.gameObject.GetComponentsInChildren<NPC>())
                    {
                        hiddenObjects.Add(n.gameObject);
                        n.gameObject.SetActive(false);
                    }
                }
            }
        }
        
    }
    
    // The cutscene is over: shows what it hid again, unless the cutscene's contents are to stay hidden.
    public void Disable(bool keepHidden)
    {
        if (!keepHidden)
            Reset();
    }

    [Button("Restore", EButtonEnableMode.Always)]
    public void Reset()
    {
        // Entries may have been destroyed since preparation; Unity's overloaded null check skips
        // them.
        foreach (GameObject g in hiddenObjects)
        {
            if (g != null)
                g.SetActive(true);
        }
    }
}
