using UnityEngine;

// marks an entity that follows a formation
public class FormationFollow : MonoBehaviour
{
}
