using UnityEngine;

/// <summary>
/// Every asset of one type in a Resources folder, e.g. the variations of one sound.
/// </summary>
public class ResourceCollection<T> where T : Object
{
    private readonly T[] resources;

    public ResourceCollection(string folder)
    {
        resources = Resources.LoadAll<T>(folder);
    }

    public T GetRandom()
    {
        return resources[Random.Range(0, resources.Length)];
    }
}
