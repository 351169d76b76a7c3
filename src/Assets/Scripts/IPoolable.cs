//An object handed back to its pool instead of being destroyed
public interface IPoolable
{
    void DestroyMe();
}
