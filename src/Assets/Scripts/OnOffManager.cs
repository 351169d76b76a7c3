using UnityEngine;

// Switches the scene's cheat objects on together (the race switches them on at its start)
public class OnOffManager : MonoBehaviour
{
    public static OnOffManager I;
    public GameObject[] cheats = new GameObject[0];

    public void Awake()
    {
        I = this;
    }

    public void CheatsOn()
    {
        foreach (GameObject g in cheats)
            g.SetActive(true);
    }
}
