/*
 * A test component that holds one material and one string.
 */
using UnityEngine;

public class PagurusTest : MonoBehaviour
{
	public Material grass;

	public string s;
}
