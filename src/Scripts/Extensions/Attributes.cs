using System;
using UnityEngine;

// Marks a time field (seconds) whose inspector also shows it as a count of fixed-update frames.
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class ShowFixedFramesAttribute : PropertyAttribute
{
}

// Marks a string field that holds a localisation key (or text to localise) rather than the shown text itself.
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class LocalizedAttribute : PropertyAttribute
{
}
