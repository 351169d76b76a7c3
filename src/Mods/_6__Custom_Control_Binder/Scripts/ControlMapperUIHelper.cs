/*
 * Wraps a Rewired control mapper in a menu window. The mapper is closed once when the window
 * wakes, and again when the window finishes closing if it is still open.
 */
using UnityEngine;
using NaughtyAttributes;
using Rewired.UI.ControlMapper;

public class ControlMapperUIHelper : MenuWindow
{
    [Required]
    public ControlMapper controlMapper;
    [Required]
    public GameObject controlMapperCanvas;

    public override void Awake()
    {
        base.Awake();
        controlMapper.Close(true);
    }

    public override GameObject baseObject {get{return canvas.gameObject;}}

    public override void FinishClosing()
    {
        base.FinishClosing();
        if(controlMapper.isOpen)
            controlMapper.Close(true);
    }
}
