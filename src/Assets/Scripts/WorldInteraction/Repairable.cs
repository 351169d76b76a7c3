using UnityEngine;

// Marks an object that mends props rather than breaking them when it runs into them (see BreakOnImpact).
public class Repairable : MonoBehaviour { }
