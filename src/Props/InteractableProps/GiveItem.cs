/*
 * Obtains every listed item in order through a coroutine that ends in the same frame.
 */
using System.Collections;
using UnityEngine;

public class GiveItem : MonoBehaviour
{
    public Item[] items;


    public void GiveItems()
    {
        StartCoroutine(GiveItemRoutine());
    }

    public IEnumerator GiveItemRoutine()
    {
        for (int i = 0; i < items.Length; i++)
            items[i].ObtainItem();
        yield break;
    }
}
