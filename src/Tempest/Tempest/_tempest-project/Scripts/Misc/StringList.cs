/*
 * Component holding an editable list of strings that starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StringList : MonoBehaviour
{
    public List<string> stringList = new();
}
