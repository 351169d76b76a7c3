using System.Collections.Generic;
using sc.runtime;
using NaughtyAttributes;
using UnityEngine;

public class AfterImageMaker : MonoBehaviour
{
    public GameObject source;
    public float imageGoal = 50;

    [ReadOnly]public float imageCount;

    public float timer;
    public float t;

    public AfterImage animPrefab;
    public List<GameObject> frameCaches;

    public bool isPressed;

    public void Start()
    {
        InitFramed();
    }

    public void InitFramed()
    {
        isPressed = true;
        timer = 0;
        name = source.name + "'sAfterImageMaker";
        StartFrameCollection();
    }

    public void Update()
    {   
        timer += Time.deltaTime;
        UpdateAfterImage();

        // While isPressed, one frame is captured every rendered frame.
        if (isPressed)
        {
            CreateImageOfSource();
        }
    }

    // The frames still to collect; collecting stops once the goal is reached
    public void UpdateAfterImage()
    {
        // With a goal of 50 and 20 cached frames, 30 remain; at 50, collection stops.
        imageCount = imageGoal - frameCaches.Count;
        if (imageCount <= 0) isPressed = false;
    }

    public void FixedUpdate() {
        // Once collection stops, it ends after timer reaches fixedDeltaTime × imageCount; with
        // imageCount 0 that is immediate.
        if (!isPressed && frameCaches.Count > 0 && timer >= Time.fixedDeltaTime * imageCount) {
            EndFrameCollection();
        }
    }

    [Button]
    public void CreateImageOfSource()
    {
        // Fixed steps elapsed, wrapped at imageGoal: 1.1 s at a 0.02 s step is 55 steps, so t is 5
        // and imageCount 45.
        t = Mathf.Max((Mathf.Floor(timer / Time.fixedDeltaTime))% imageGoal, 0);  // return remainder on dividing time by fixdTime
        imageCount = imageGoal - t;

        var meshSmr = source.GetComponent<SkinnedMeshRenderer>();
        var meshFil = source.GetComponent<MeshFilter>();

        if (meshSmr == null)
        {
            meshSmr = source.GetComponentInChildren<SkinnedMeshRenderer>();
        }
        Mesh mesh = new Mesh();
        Material material = null;

        if (meshSmr == null)
        {
            if(meshSmr == null) {
                meshFil = source.GetComponentInChildren<MeshFilter>();
            }
            if (meshFil == null)
            {
                // A frame is still added, with an empty mesh and no material.
                Debug.LogError("There isn't a SkinnedMeshRenderer or MeshFilter component on either the assigned source GameObject or its children. \n Included object: " + source.name, source);
            } else {
                // The static mesh is referenced, not baked, so every frame shows that same mesh
                // asset.
                mesh = meshFil.sharedMesh;
                material = meshFil.GetComponent<Renderer>().sharedMaterial; 
            }
        } else { 
            // Baking snapshots the current skinned pose, so each frame keeps its own pose.
            meshSmr.BakeMesh(mesh);
            material = meshSmr.sharedMaterial; // Gets the first material 
        }

        ;var frameCache = new GameObject(); // Create a GameObject that holds the Mesh data from the specified GameObject
        // Position and rotation are copied; scale is not.
        frameCache.transform.position = source.transform.position;
        frameCache.transform.rotation = source.transform.rotation;
        
        MeshFilter meshFilter = frameCache.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = frameCache.AddComponent<MeshRenderer>();
        
        meshFilter.sharedMesh = mesh;
        meshRenderer.sharedMaterial = material;

        frameCaches.Add(frameCache);
    }

    public void EndFrameCollection()
    {
        
        CreateImageOfSource(); // This allows to add a functional 'end frame'. Not having it causes the last image to pop in as the first image. 

        if (animPrefab != null)
        {
            CreateAnim();
        }

        frameCaches.Clear(); // clear the List for memory consumption (this list is recasted upon the player pressing the move key again). 
    }

    public void CreateAnim() { Debug.Log("Called for creating the after image!"); // This creates the after image. 
        AfterImage anim = Instantiate(animPrefab, source.transform.position, source.transform.rotation); 
        anim.name = source.name + "'sAnimation";
        // SetFrames copies into its own list, so clearing frameCaches afterwards leaves the after
        // image's frames in place.
        anim.SetFrames(frameCaches.ToArray()); // the variable frame caches is set as the "frames" field within the AfterImage class

        for (int i = frameCaches.Count - 1; i >= 0; --i)
        {
            DeleteAllComp(frameCaches[i]);
            DeleteChildAfter2(frameCaches[i]);
            // Frames become children of the after image and are destroyed along with it.
            frameCaches[i].transform.SetParent(anim.transform); // Change frameCache parent to the GameObject 'anim'
        }
    }
    
    [Button]
    public void StartFrameCollection()
    {
        // Cancels any earlier scheduled end and resets the timer, so a restart is not cut short.
        SuspendCollection();
        isPressed = true;
        Invoke(nameof(EndFrameCollection), .75f); // The frame collection ends after 0.75 seconds.
    }

    public void SuspendCollection() {
        timer = 0;
        CancelInvoke();
        isPressed = false;
    }

    public void DeleteAllComp(GameObject s)
    {
        foreach (GameObject obj in frameCaches)
        {
            if(s != null) Destroy(obj.GetComponent<Rigidbody>()); // Destroy rigidbodies

            for (int i = s.transform.childCount - 1; i >= 0; --i)
            {
                DeleteAllComp(s.transform.GetChild(i).gameObject); // recursive
            }
            
            foreach (var col in s.GetComponents<Collider>())  
            {
                Destroy(col); // Destroy colliders. 
            }
        }
    }

    public void DeleteChildAfter2(GameObject s)
    {
        // Keeps only the first two children, indices 0 and 1.
        for (int i = s.transform.childCount - 1; i >= 2; --i)
        {
            Destroy(s.transform.GetChild(i).gameObject);
        } 
    }
    
    
    
}
