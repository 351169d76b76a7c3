/*
 * An empty component that adds no behaviour and holds no data.
 */
using UnityEngine;

public class AreaMap : MonoBehaviour { }
