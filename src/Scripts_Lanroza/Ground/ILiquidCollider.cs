/// <summary>
/// Two callbacks an implementer receives as an entity enters and exits.
/// </summary>
public interface ILiquidCollider
{
	void OnEntityEnter(Entity e);

	void OnEntityExit(Entity e);
}
