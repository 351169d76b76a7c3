using UnityEngine;

/// <summary>
/// The id a scene object's saved state is kept under, registered with its scene's SaveStateObjectManager.
/// </summary>
[ExecuteAlways]
public class SaveStateID : MonoBehaviour
{
    // Empty: the object's instance id
    public string saveID;

    public string uuid { get { return saveID; } }
    public string idString { get { return saveID; } }

    public virtual void Start()
    {
        SaveStateObjectManager.GetManagerForScene(gameObject.scene).TryRegisterID(this);
    }

    public virtual void OnDestroy()
    {
        SaveStateObjectManager.TryGetManagerFromList(gameObject.scene)?.TryUnRegisterID(this);
    }

    public void Log(string message)
    {
        Debug.Log(message, this);
    }
}
