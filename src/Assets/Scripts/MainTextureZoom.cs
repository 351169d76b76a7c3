/*
 * While enabled, sets the renderer's texture scale every frame. Axes set to grow add the
 * multiplier per second, and the others are held at the multiplier.
 */
using UnityEngine;

//Zooms a renderer's main texture: by the multiplier, or over time along the chosen axes
public class MainTextureZoom : MonoBehaviour
{
    public new MeshRenderer renderer;
    public bool zoomEnabled;
    public bool overTimeX, overTimeY;
    public bool scrollZoomX, scrollZoomY;
    public float multiplier = 1f;
    public Vector2 zoom = Vector2.one;

    public void ResetZoom()
    {
        zoom = Vector2.one;
        if (renderer != null)
            renderer.material.mainTextureScale = zoom;
    }

    public void Update()
    {
        if (!zoomEnabled || renderer == null)
            return;
        float step = multiplier * Time.deltaTime;
        // For example, with multiplier 2 and a 0.1s frame, a growing axis goes from 1 to 1.2 while
        // a fixed axis stays at 2.
        zoom.x = overTimeX || scrollZoomX ? zoom.x + step : multiplier;
        zoom.y = overTimeY || scrollZoomY ? zoom.y + step : multiplier;
        renderer.material.mainTextureScale = zoom;
    }
}
