using System.Text;
using UnityEngine;

public static class GameObjectExtensions
{
    // The component of type T on the object, added first if it has none.
    public static T EnsureComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
            component = gameObject.AddComponent<T>();
        return component;
    }

    // Gives the component of type T (added if missing); true when the object already had one.
    public static bool EnsureComponent<T>(this GameObject gameObject, out T component) where T : Component
    {
        component = gameObject.GetComponent<T>();
        if (component != null)
            return true;
        component = gameObject.AddComponent<T>();
        return false;
    }

    public static T AddOrGetComponent<T>(this GameObject gameObject) where T : Component
    {
        return gameObject.EnsureComponent<T>();
    }

    // Removes the particle objects of that name (instances are named "name" or "name(Clone)") attached under this object.
    public static void ReturnExistingParticle(this GameObject gameObject, string particleName)
    {
        foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (child == gameObject.transform || !child.name.StartsWith(particleName))
                continue;
            child.SetParent(null, true);
            child.gameObject.SetActive(false);
            Object.Destroy(child.gameObject);
        }
    }

    // Destroys the object once the delay has passed.
    public static void damp_destroy(this GameObject gameObject, float delay)
    {
        Object.Destroy(gameObject, delay);
    }

    // Makes a copy of this prefab at position, its forward along the given direction.
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Vector3 forward)
    {
        return Object.Instantiate(prefab, position, Quaternion.LookRotation(forward));
    }

    // Activates a freshly made object and lets each of its scripts run its own Initialize().
    public static void Initialize(this GameObject gameObject)
    {
        gameObject.SetActive(true);
        gameObject.SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
    }

    public static string GetPath(this GameObject gameObject)
    {
        return gameObject.transform.GetPath();
    }

    // The hierarchy path "Root/Child/.../Name".
    public static string GetPath(this Transform transform)
    {
        StringBuilder path = new StringBuilder(transform.name);
        for (Transform t = transform.parent; t != null; t = t.parent)
            path.Insert(0, t.name + "/");
        return path.ToString();
    }
}

public static class ComponentExtensions
{
    // The first T on this object or one of its parents.
    public static T FindInParents<T>(this Component component)
    {
        return component.GetComponentInParent<T>();
    }

    // The first T on one of the parents, not looking at the object itself.
    public static void DestroyMe(this Component component)
    {
        Object.Destroy(component);
    }

    public static void DestroyMeAfterSeconds(this Component component, float seconds)
    {
        Object.Destroy(component, seconds);
    }

    public static T GetComponentInParentOnly<T>(this Component component)
    {
        Transform parent = component.transform.parent;
        if (parent == null)
            return default;
        return parent.GetComponentInParent<T>();
    }
}
