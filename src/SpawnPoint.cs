/*
 * Marks a spawn location with an id and draws an editor gizmo. The gizmo is a 0.5 by 2 by 0.5 wire
 * box standing on the point, plus a line starting 1.6 units up and pointing along its forward
 * direction.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [SerializeField] private string id;
    public string Id => id;

    private void OnDrawGizmos()
    {
        Vector3 size = new(0.5f, 2f, 0.5f);
        Vector3 center = transform.position + Vector3.up * (size.y / 2f);

        float headHeight = 1.6f;
        Vector3 eyePosition = transform.position + Vector3.up * headHeight;

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(eyePosition, eyePosition + transform.forward);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(center, size);
    }
}
