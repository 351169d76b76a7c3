/*
 * Spawns and returns a copy of the given object; every tag takes the default clone branch.
 */
using UnityEngine;

public class DropManager : MonoBehaviour
{
    public GameObject DropItem(GameObject choice)
    {
        GameObject chosenItem = null;
        switch (choice.tag)
        {
            default:
                chosenItem = Instantiate(choice);
                break;
        }

        return chosenItem;
    }
}
