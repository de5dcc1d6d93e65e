/*
 * Plays audio clips on temporary GameObjects, each destroyed a little after its clip ends, and
 * starts an existing source at a random offset. It also fades the global AudioListener volume from
 * a coroutine that can run while the game is paused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.Universal;

public static class AudioUtils
{

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float spatialBlend = 1, float dopplerLevel = 0)
    {
        GameObject obj = new("SFX: " + clip.name);
        AudioSource audioSource = obj.AddComponent<AudioSource>();
        audioSource.clip = clip;
        obj.transform.position = position;
        audioSource.volume = volume;
        audioSource.spatialBlend = spatialBlend;
        audioSource.dopplerLevel = dopplerLevel;

        audioSource.Play();
        // The extra 0.1 seconds leaves a margin past the clip's end before the object is removed.
        Object.Destroy(obj, clip.length + 0.1f);
    }

    public static void PlayClipAtAudioListener(AudioClip clip, float volume = 1f)
    {
        AudioListener audioListener = Object.FindFirstObjectByType<AudioListener>();
        // The object sits at zero local position under the first AudioListener found, so the sound
        // follows the listener as it moves.
        GameObject obj = new("SFX: " + clip.name)
        {
            transform =
            {
                parent = audioListener.transform,
                localPosition = Vector3.zero
            }
        };
        AudioSource audioSource = obj.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.volume = volume;
        // A spatial blend of 0 plays the clip fully 2D, with no distance attenuation.
        audioSource.spatialBlend = 0;
        audioSource.dopplerLevel = 0;

        audioSource.Play();
        Object.Destroy(obj, clip.length + 0.1f);
    }

    public static void PlayAudioRandomStartingPoint(AudioSource audioSource)
    {
        // Random.Range with float arguments can pick any start time from 0 up to the clip length.
        audioSource.time = Random.Range(0f, audioSource.clip.length);
        audioSource.Play();
    }

    public static IEnumerator AudioListenerVolumeFadeRoutine(float startVolume, float endVolume, float duration)
    {
        AudioListener.volume = startVolume;

        // Elapsed time uses unscaled delta, so the fade advances even at time scale zero. For
        // example, with a duration of 2 and 1 s elapsed, the volume is at the midpoint.
        float elapsedTime = 0;

        while (elapsedTime < duration)
        {
            AudioListener.volume = Mathf.Lerp(startVolume, endVolume, elapsedTime / duration);
            elapsedTime += Time.unscaledDeltaTime;

            yield return null;
        }

        // Setting the end volume after the loop lands exactly on it. With a zero duration the loop
        // is skipped and this is the only change.
        AudioListener.volume = endVolume;
    }
}
