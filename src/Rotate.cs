/*
 * Spins the object every frame by speed, in degrees per second, around world axes.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    [SerializeField] private Vector3 speed;

    void Update()
    {
        transform.Rotate(speed * Time.deltaTime, Space.World);
    }
}
