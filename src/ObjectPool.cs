using UnityEngine;

/// <summary>
/// Describes a pool that a script queues in ObjectPooler.IncommingPools: size instances of prefab,
/// keyed by name (the prefab's name). An expandable pool makes a new instance when all are in use;
/// any other pool reuses the one handed out longest ago.
/// </summary>
[System.Serializable]
public class ObjectPool
{
    public GameObject prefab;
    public string name;
    public int size;
    public bool expandable;

    public ObjectPool(GameObject prefab, string name, int size, bool expandable = false)
    {
        this.prefab = prefab;
        this.name = name;
        this.size = size;
        this.expandable = expandable;
    }

    public ObjectPool()
    {
    }
}
