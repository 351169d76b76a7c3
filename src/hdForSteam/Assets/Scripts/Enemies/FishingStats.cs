/*
 * A serializable holder for one setting: whether the mover is Linear or Angled.
 */
using System;

[Serializable]
public class FishingStats
{
    public enum MoverType
    {
        Linear,
        Angled
    }

    public MoverType moverType;
}
