// Stand-in for Dynamic Bone (global DynamicBone): the jiggle-bone component, referenced by the game but never driven.
public class DynamicBone : UnityEngine.MonoBehaviour { }
