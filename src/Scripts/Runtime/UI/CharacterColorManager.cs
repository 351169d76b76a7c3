/*
 * Keeps name and colour pairs set on the component, reached through the instance assigned in
 * Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The UI colour of each character, by name
public class CharacterColorManager : MonoBehaviour
{
    [Serializable]
    public struct CharacterColor
    {
        public string name;
        public Color color;
    }

    public static CharacterColorManager instance;
    public List<CharacterColor> colors = new List<CharacterColor>();

    public void Awake()
    {
        instance = this;
    }

    public Color GetCharacterColor(string characterName)
    {
        // A linear search where the first matching name wins. An unknown name gives white.
        foreach (CharacterColor c in colors)
            if (c.name == characterName) return c.color;
        return Color.white;
    }
}
