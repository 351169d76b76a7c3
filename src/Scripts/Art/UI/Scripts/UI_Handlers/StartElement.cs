using UnityEngine;

// Marks a list entry that only leads into the list (a header, a start button): never picked as its first selection.
public class StartElement : MonoBehaviour
{
}
