using System.Collections.Generic;
using UnityEngine;

public static partial class EntityV2
{
    // The entity hits come from when nothing in the world sent them
    public class GenericSender : Entity
    {
        static GenericSender _instance;

        public static GenericSender instance
        {
            get
            {
                return _instance != null ? _instance : _instance = new GameObject("GenericSender").AddComponent<GenericSender>();
            }
        }
    }

    // Sends a projectile off along direction from source (nobody: the generic sender), with its modifiers applied
    public static ProjectileEntity SpawnProjectile(ProjectileEntity prefab, Vector3 position, Vector3 direction, Entity source, List<ModifierV2> modifiers)
    {
        ProjectileEntity spawn = ProjectileEntity.Create(prefab, position, Quaternion.LookRotation(direction));
        foreach (ModifierV2 m in modifiers)
            if (m.type == ModifierType.KNOCKBACK && spawn.hitbox != null) spawn.hitbox.knockback += m.value;
        spawn.Launch(source != null ? source : GenericSender.instance, direction);
        return spawn;
    }
}
