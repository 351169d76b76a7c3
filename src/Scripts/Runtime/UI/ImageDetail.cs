/*
 * Keeps an index into sprites and shows that sprite on this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

// Swaps the sprite of the Image beside it
public class ImageDetail : MonoBehaviour
{
    public Sprite[] sprites;
    int _whatSpriteToUse = -1;

    public int whatSpriteToUse
    {
        get
        {
            return _whatSpriteToUse;
        }
        set
        {
            // Setting the same index again does nothing; starting at -1 lets the first set apply.
            if (value == _whatSpriteToUse) return;
            _whatSpriteToUse = value;
            GetComponent<Image>().sprite = sprites[value];
        }
    }
}
