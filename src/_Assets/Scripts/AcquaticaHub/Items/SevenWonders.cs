using UnityEngine;

// The seven grades a shell can have, from 0 (lowest) to 6 (highest).
public static class SevenWonders
{
    public const int gradeCount = 7;

    public static float GetGradeValue(int grade)
    {
        return Mathf.Clamp(grade + 1, 1, gradeCount) / (float)gradeCount;
    }
}
