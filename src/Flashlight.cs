/*
 * Caches the Light on this object in Awake for other scripts.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class Flashlight : MonoBehaviour
{
    public Light Light { get; private set; }

    private void Awake()
    {
        Light = GetComponent<Light>();
    }
}
