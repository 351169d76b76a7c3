/*
 * Inspector-created asset that holds a localized display name, a preview sprite, a resource
 * location string and a notes text area; GetThumbnail returns the sprite field.
 */
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "NewWorldPointData", menuName = "Game Data/Levels/WorldPoint Data", order = 0)]
public class WorldPointData : ScriptableObject
{
    [Localized]
    public string displayName;
    [ShowAssetPreview]
    public Sprite thumbnail;
    [TextArea(0, 5)]
    [InfoBox("Just To Keep Notes", EInfoBoxType.Normal)]
    public string body;

    public string thumbnailResourceLocation;

    public Sprite GetThumbnail() { return thumbnail; }
}
