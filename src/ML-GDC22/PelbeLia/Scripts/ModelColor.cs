/*
 * Holds one color, given at construction.
 */
using UnityEngine;

public class ModelColor
{
    public Color color;

    public ModelColor(Color color)
    {
        this.color = color;
    }
}
