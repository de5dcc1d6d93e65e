/*
 * Counts items by string key and raises OnAddItem or OnRemoveItem after each change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Inventory
{
    public delegate void ItemEvent(string key);

    public event ItemEvent OnAddItem;
    public event ItemEvent OnRemoveItem;

    private readonly Dictionary<string, int> items = new();

    public int GetItemCount(string key)
    {
        if(!items.ContainsKey(key))
        {
            return 0;
        }

        return items[key];
    }

    public bool HasItem(string key)
    {
        return GetItemCount(key) > 0;
    }

    public void AddItem(string key, int count)
    {
        if(items.ContainsKey(key))
        {
            items[key] += count;
        } else
        {
            items.Add(key, count);
        }

        OnAddItem?.Invoke(key);
    }

    public void RemoveItem(string key, int count)
    {
        if (!items.ContainsKey(key))
            return;

        // Unknown keys return above without an event. A count at or below zero drops the key, so 3
        // minus 5 removes it and GetItemCount then returns 0.
        items[key] -= count;

        if(items[key] <= 0)
        {
            items.Remove(key);
        }

        OnRemoveItem?.Invoke(key);
    }

    public void Clear()
    {
        // Clear raises neither event.
        items.Clear();
    }

    public Dictionary<string, int> GetCopy()
    {
        // Returns a new dictionary, so callers can't change the stored counts.
        return items.ToDictionary(d => d.Key, d => d.Value);
    }
}
