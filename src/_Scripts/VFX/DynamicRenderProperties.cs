using UnityEngine;

[ExecuteInEditMode]
public class DynamicRenderProperties : RenderProperties
{
    // Update is called once per frame
    public void Update()
    {
        SetProperty();
    }
}
