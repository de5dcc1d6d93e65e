/*
 * Keeps the latest value that scripts report for each category and key, as strings in nested
 * dictionaries; setting a key again overwrites it, and keys are never removed. While the panel is
 * active, Update rebuilds the whole text each frame, with each category on one line and its keys
 * indented below it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Lists values that scripts report each frame, grouped by category, while visible.
/// </summary>
public class DebugPanelController : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text text;

    private readonly Dictionary<string, Dictionary<string, string>> values = new();

    public bool Visible
    {
        get => panel.activeSelf;
        set => panel.SetActive(value);
    }

    public void Set(string category, string key, object value, string format = null)
    {
        if (!values.TryGetValue(category, out var categoryValues))
        {
            categoryValues = new();
            values[category] = categoryValues;
        }

        // The format is used only for IFormattable values: Set("Player", "speed", 3.14159f,
        // "0.00") stores "3.14". A null value is stored as an empty string.
        categoryValues[key] = format != null && value is IFormattable formattable
            ? formattable.ToString(format, CultureInfo.InvariantCulture)
            : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private void Update()
    {
        if (!Visible)
            return;

        text.text = string.Join("\n", values.Select(category =>
            category.Key + "\n" + string.Join("\n", category.Value.Select(v => $"  {v.Key}: {v.Value}"))));
    }
}
