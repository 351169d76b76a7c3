using UnityEngine;

/// <summary>
/// Holds no fields or behaviour, and Start does nothing.
/// </summary>
public class ParentChildMaterialManager : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        
    }
}
