//Marks an entity that is spawned at runtime (projectiles, shells, traps) rather than placed in a scene
public interface ISpawned
{
}
