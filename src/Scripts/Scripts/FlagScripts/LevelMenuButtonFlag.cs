/*
 * Fades a menu button's background between a selected and an unselected colour by checking the
 * event system's selection every frame. When the button becomes selected it plays one of two
 * select sounds, picked at random.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelMenuButtonFlag : ButtonFlag
{
    public UnityEngine.UI.Graphic background;
    public Color selectedColor = Color.white, nonselectedColor = Color.gray;
    public string selectLeftSound, selectRightSound;
    /// <summary>
    /// Holds whether the last checked frame saw this button selected, so the sound and fade fire
    /// once per change and not on every frame.
    /// </summary>
    bool alreadySelected;

    public void Start()
    {
        // Starts in the unselected colour at once (duration 0) unless the button already holds
        // selection; the selected fade is left to Update.
        if (EventSystem.current.currentSelectedGameObject != this.gameObject)
            this.background.CrossFadeColor(this.nonselectedColor, 0, true, false);
    }

    public void Update()
    {
        if (control)
        {
            if (!alreadySelected && EventSystem.current.currentSelectedGameObject == this.gameObject)
            {
                // Random.Range with int bounds excludes the upper bound, so this picks 0 or 1 with
                // equal odds between the left and right sounds.
                if (UnityEngine.Random.Range(0, 2) == 0) FMODUnity.RuntimeManager.PlayOneShotAttached(selectLeftSound, this.gameObject);
                else FMODUnity.RuntimeManager.PlayOneShotAttached(selectRightSound, this.gameObject);
                alreadySelected = true;
                this.background.CrossFadeColor(this.selectedColor, .02f, true, false);
            }
            else if (alreadySelected && EventSystem.current.currentSelectedGameObject != this.gameObject)
            {
                alreadySelected = false;
                this.background.CrossFadeColor(this.nonselectedColor, .10f, true, false);
            }
        }
    }
}
