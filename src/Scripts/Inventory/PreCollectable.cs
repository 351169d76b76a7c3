using UnityEngine;

// A shell as it lies in the level before it is collected: a copy of its look, worn by the player who touches it.
public class PreCollectable : MonoBehaviour
{
    public ShellCollectable collectable;

    public static PreCollectable Spawn(GameObject source, Vector3 offset, ShellCollectable collectable)
    {
        PreCollectable pre = new GameObject(source.name).AddComponent<PreCollectable>();
        pre.transform.SetPositionAndRotation(source.transform.position + offset, source.transform.rotation);
        foreach (Transform child in source.transform)
            Instantiate(child.gameObject, pre.transform, false);
        pre.collectable = collectable;
        return pre;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (collectable != null && Player.instance != null && other.GetComponentInParent<Player>() == Player.instance)
        {
            collectable.Equip();
            Destroy(gameObject);
        }
    }
}
