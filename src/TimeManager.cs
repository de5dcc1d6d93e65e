/*
 * Pauses game time through named requests. Each caller records pause or resume under its own id,
 * and time stays paused while any id is set to pause. When the state changes, it switches
 * Time.timeScale between zero and the stored unpaused scale, pauses AudioListener, and raises
 * OnPause or OnUnpause.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class TimeManager
{
    private const float pausedTimeScale = 0f;

    public delegate void TimeManagerEvent();

    public static event TimeManagerEvent OnPause;
    public static event TimeManagerEvent OnUnpause;

    public static bool Paused { get; private set; } = false;

    /// <summary>
    /// Repeated requests under one id overwrite each other rather than stacking, so one resume
    /// cancels any number of pauses from that id.
    /// </summary>
    private static readonly Dictionary<string, bool> pauseRequests = new();

    public static float UnpausedTimeScale { get; private set; } = 1f;

    public static void RequestPause(string id)
    {
        pauseRequests[id] = true;
        UpdatePauseState();
    }

    public static void RequestResume(string id)
    {
        pauseRequests[id] = false;
        UpdatePauseState();
    }

    private static void UpdatePauseState()
    {
        // Time is paused while any recorded request is a pause.
        bool shouldPause = false;
        foreach (var request in pauseRequests.Values)
        {
            if (request)
            {
                shouldPause = true;
                break;
            }
        }

        // Events and the time-scale change fire only when the paused state actually flips.
        if (Paused != shouldPause)
        {
            Paused = shouldPause;

            Time.timeScale = Paused ? pausedTimeScale : UnpausedTimeScale;
            AudioListener.pause = Paused;

            if (Paused)
                OnPause?.Invoke();
            else
                OnUnpause?.Invoke();
        }
    }

    public static void SetUnpausedTimeScale(float value)
    {
        UnpausedTimeScale = value;

        // While paused, the new scale is only stored, and it is applied on resume.
        if (!Paused)
            Time.timeScale = UnpausedTimeScale;
    }

    public static async Task AwaitUnpaused()
    {
        // The check runs again after every Task.Yield until the paused flag clears.
        while (Paused)
            await Task.Yield();
    }
}
