/// <summary>
/// Implemented by pooled objects: ObjectPooler calls Spawn when it hands an instance out and
/// Despawn when the instance goes back, so the object can reset itself for reuse.
/// </summary>
public interface IPoolable
{
    void Spawn();
    void Despawn();
}
