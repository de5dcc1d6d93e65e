using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something the player can look at and interact with.
/// </summary>
public interface IInteractable
{
    string Name { get; }

    /// <summary>
    /// An ignored interactable is not focused by the player's look.
    /// </summary>
    bool Ignore { get; set; }

    Transform transform { get; }

    void OnInteract(PlayerController playerController);

    IEnumerable<Renderer> GetOutlineRenderers();

    IconController.Icon GetIcon(PlayerController playerController);
}
