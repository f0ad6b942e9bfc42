using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that hands out pooled instances. Scripts queue pools in IncommingPools from their
/// Awake or Start; queued pools are built at the top of the next Spawn and in Start/Update. Each
/// pool's list is kept in hand-out order, so an exhausted pool that may not grow reuses the instance
/// handed out longest ago: effects that are never despawned (particles, animations) cycle through it.
/// Spawn returns null only for a prefab that has no pool.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler Instance;

    public List<ObjectPool> IncommingPools = new List<ObjectPool>();

    private Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();
    private Dictionary<string, List<GameObject>> instances = new Dictionary<string, List<GameObject>>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        BuildIncommingPools();
    }

    private void Update()
    {
        BuildIncommingPools();
    }

    /// <summary>
    /// A second pool with a known name adds its instances to the first (and may make it expandable).
    /// </summary>
    private void BuildIncommingPools()
    {
        while (IncommingPools.Count > 0)
        {
            ObjectPool pool = IncommingPools[0];
            IncommingPools.RemoveAt(0);
            if (pools.ContainsKey(pool.name))
            {
                pools[pool.name].expandable |= pool.expandable;
            }
            else
            {
                pools[pool.name] = pool;
                instances[pool.name] = new List<GameObject>();
            }
            for (int i = 0; i < pool.size; i++)
            {
                instances[pool.name].Add(CreateInstance(pool.prefab));
            }
        }
    }

    private GameObject CreateInstance(GameObject prefab)
    {
        GameObject instance = Instantiate(prefab, transform);
        instance.SetActive(false);
        return instance;
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Spawn(prefab, position, rotation, transform);
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        BuildIncommingPools();
        List<GameObject> prefabInstances;
        if (!instances.TryGetValue(prefab.name, out prefabInstances))
        {
            return null;
        }

        GameObject instance = prefabInstances.Find(o => !o.activeSelf);
        if (instance == null && pools[prefab.name].expandable)
        {
            instance = CreateInstance(prefab);
        }
        else if (instance == null)
        {
            instance = prefabInstances[0];
            Despawn(instance);
        }
        prefabInstances.Remove(instance);
        prefabInstances.Add(instance);

        instance.transform.SetParent(parent, true);
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);
        foreach (IPoolable poolable in instance.GetComponents<IPoolable>())
        {
            poolable.Spawn();
        }
        return instance;
    }

    public void Despawn(GameObject instance)
    {
        foreach (IPoolable poolable in instance.GetComponents<IPoolable>())
        {
            poolable.Despawn();
        }
        instance.SetActive(false);
        instance.transform.SetParent(transform, true);
    }
}
