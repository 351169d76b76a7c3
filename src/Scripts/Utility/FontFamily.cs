using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Game Data/FontFamily")]
public class FontFamily : ScriptableObject
{
    /// <summary>
    /// Texture Font Asset of the font for this language.
    /// </summary>
    public TMP_FontAsset font;

    /// <summary>
    /// Material of the texture font asset.
    /// Should have one for every kind of font.
    /// </summary>
    public Material[] fontMaterials;

    public Material GetMaterial(int x)
    {
        // Indexes past the end fall back to 0: with two materials, outline (3) returns normal.
        // fontMaterials needs at least one entry.
        if (x >= fontMaterials.Length)
            x = 0;
        return fontMaterials[x];
    }

    /// <summary>
    /// The index of: normal
    /// </summary>
    public Material normal => GetMaterial(0);

    /// <summary>
    /// The index of: shadow
    /// </summary>
    public Material shadow => GetMaterial(1);

    /// <summary>
    /// The index of: fuzzy
    /// </summary>
    public Material fuzzy => GetMaterial(2);

    /// <summary>
    /// The index of: outline
    /// </summary>
    public Material outline => GetMaterial(3);

    /// <summary>
    /// The index of: custom
    /// </summary>
    public Material custom => GetMaterial(4);
}
