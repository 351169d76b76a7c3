/*
 * String extensions that wrap text in rich-text tags for bold, italic, colour and size, plus a
 * check for text that is neither null nor empty.
 */
using TMPro;
using UnityEngine;

public static class StringExtension
{
    public static string Bold(this string str)
    {
        return "<b>" + str + "</b>";
    }

    public static string Color(this string str, string clr)
    {
        // clr is passed without the '#', so "ff0000" gives "<color=#ff0000>".
        return "<color=#" + clr + ">" + str + "</color>";
    }

    public static string Italic(this string str)
    {
        return "<i>" + str + "</i>";
    }

    public static bool NotEmpty(this string str)
    {
        return !string.IsNullOrEmpty(str);
    }

    public static string Size(this string str, int size)
    {
        return "<size=" + size + ">" + str + "</size>";
    }
}
