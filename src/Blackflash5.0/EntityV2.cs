using UnityEngine;

public static partial class EntityV2
{
    // the entity hits come from when nothing in the world sent them
    public class GenericSender : Entity
    {
        static GenericSender _instance;
        public static GenericSender instance => _instance != null ? _instance : _instance = new GameObject("GenericSender").AddComponent<GenericSender>();
    }
}
