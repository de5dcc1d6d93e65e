/*
 * Plays a random clip from a resource folder when a collision is hard enough, passing a strength
 * factor derived from impact speed and enforcing a 0.1-second cooldown.
 */
using UnityEngine;

public class ImpactSound : MonoBehaviour
{
    [SerializeField] private float minVelocity = 1.0f;      // below this, no sound
    [SerializeField] private float maxVelocity = 5.0f;      // at/above this, max volume
    [SerializeField] private string audioResourceFolder;

    private ResourceCollection<AudioClip> audioClips;
    private float lastPlayTime;

    private void Start()
    {
        audioClips = new(audioResourceFolder);
    }

    void OnCollisionEnter(Collision collision)
    {
        float speed = collision.relativeVelocity.magnitude;

        if (speed < minVelocity)
        {
            return;
        }

        // Normalize 0–1 within your min/max range
        float t = Mathf.InverseLerp(minVelocity, maxVelocity, speed);
        // With min 1 and max 5, a speed of 1.3 gives t 0.075 and is skipped, while 3 gives t 0.5,
        // which is passed on as the clip's level.
        if (t < 0.1f)
        {
            return;
        }

        // Cooldown check
        if (Time.time < lastPlayTime + 0.1f)
        {
            return;
        }

        AudioClip clip = audioClips.GetRandom();
        AudioUtils.PlayClipAtPoint(clip, collision.GetContact(0).point, t, 1.0f, 0.0f);
        lastPlayTime = Time.time;
    }
}
