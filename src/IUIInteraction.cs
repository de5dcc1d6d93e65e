using UnityEngine;

/// <summary>
/// An interaction that takes over the view and input, such as the safe's dial.
/// </summary>
public interface IUIInteraction
{
    void OnEnterUIInteraction();

    void OnExitUIInteraction();

    /// <summary>
    /// Where the camera goes while the interaction lasts.
    /// </summary>
    Vector3 GetUIInteractionPosition();
}
