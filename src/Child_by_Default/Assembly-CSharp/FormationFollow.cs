using UnityEngine;

// Marks an entity that follows a formation
public class FormationFollow : MonoBehaviour
{
}
