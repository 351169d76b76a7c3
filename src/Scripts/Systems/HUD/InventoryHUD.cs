using DG.Tweening;
using UnityEngine;

// The HUD's picture of the item just picked up: one of its target models is shown at a time.
public class InventoryHUD : MonoBehaviour
{
    public static InventoryHUD Instance;
    public ItemVisualizer visualizedItem;
    public GameObject[] targets;

    public void Awake()
    {
        Instance = this;
    }

    public class ItemVisualizer : MonoBehaviour
    {
        public GameObject[] items;
        public GameObject targetedItem;

        public void ChangeItemVisibility(int id)
        {
            for (int i = 0; i < items.Length; i++)
                items[i].SetActive(i == id);
            targetedItem = id >= 0 && id < items.Length ? items[id] : null;
        }

        public void ShakeObject(GameObject target)
        {
            if (target != null) target.transform.DOShakePosition(0.5f, 0.2f);
        }
    }
}
