using UnityEngine;
using PelbeLia;
using UnityEngine.UI;
using TMPro;

public class AutoPopulatedList : ButtonList
{
    public UIThumbnailWindow thumbnail;
    public ButtonFlag buttonPrefab, emptyButtonPrefab;

    public GameObject nothingHereObject;

    public bool hasEmpty;
    public override void Initialize()
    {
        base.Initialize();

        nothingHereObject.SetActive(false);

    }

    public override void Refresh()
    {
        base.Refresh();

        listElements.Clear();
        ClearList();
        Populate();   
    }

    public virtual void Populate()
    {
        SpawnCapsules();
    }

    public virtual void ClearList()
    {
        for (int i = listTransform.childCount - 1; i > -1; i--)
        {
            #if UNITY_EDITOR
            DestroyImmediate(listTransform.GetChild(i).gameObject);
            #else
            Destroy(listTransform.GetChild(i).gameObject);
            #endif
        }
    }

    public virtual void SpawnCapsules()
    {
        SpawnCapsulesBase();
    }

    public void SpawnCapsulesBase()
    {
        bool spawnedOne = false;

        if(hasEmpty)
        {
            ButtonFlag spawnedEmptyObject = SpawnEmpty();

            spawnedEmptyObject.gameObject.SetActive(true);
            listElements.Add(spawnedEmptyObject.GetComponent<Selectable>());
            spawnedOne = true;
        }

        ButtonFlag spawnedObject = SpawnCapsule();

        if(spawnedObject == null && spawnedOne == false)
        {
            nothingHereObject.SetActive(true);
        }
        else if(spawnedObject != null)
        {
            spawnedObject.gameObject.SetActive(true);
            listElements.Add(spawnedObject.GetComponent<Selectable>());
            spawnedOne = true;
        }
    }

    public virtual ButtonFlag SpawnEmpty()
    {
        GameObject g = Instantiate(emptyButtonPrefab.gameObject, listTransform);
        ButtonFlag flag = g.GetComponent<ButtonFlag>();
        return flag;
    }

    public virtual ButtonFlag SpawnCapsule()
    {
        return null;
    }
}
