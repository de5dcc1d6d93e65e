/*
 * Wraps Object.FindObjectsByType for lookups by exact name or by type, with a switch to include
 * inactive objects. It also destroys a batch of objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;


public static class ObjectUtils
{

    public static T FindByName<T>(string name, bool includeInactive) where T : Object
    {
        IEnumerable<T> components = Object.FindObjectsByType<T>(includeInactive ? FindObjectsInactive.Include : FindObjectsInactive.Exclude, FindObjectsSortMode.None);

        // The search is unsorted, so when names repeat, which match is returned is unspecified.
        // First throws InvalidOperationException when nothing matches.
        return components.First((T x) => x.name == name);
    }

    public static bool TryFindByName<T>(string name, out T obj, bool includeInactive = false) where T : Object
    {
        FindObjectsInactive findObjectsInactive = includeInactive ? FindObjectsInactive.Include : FindObjectsInactive.Exclude;
        IEnumerable<T> components = Object.FindObjectsByType<T>(findObjectsInactive, FindObjectsSortMode.None);

        obj = components.FirstOrDefault((T x) => x.name == name);

        // Unity's overloaded != makes this false when nothing matched.
        return obj != null;
    }

    public static IEnumerable<T> FindAllByType<T>(bool includeInactive = false) where T : Object
    {
        return Object.FindObjectsByType<T>(includeInactive ? FindObjectsInactive.Include : FindObjectsInactive.Exclude, FindObjectsSortMode.None);
    }

    public static void Dispose(params Object[] objects)
    {
        foreach (Object o in objects)
        {
            // Unity defers the actual destruction to the end of the current frame.
            Object.Destroy(o);
        }
    }
}
