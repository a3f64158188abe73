using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Something the player can look at and use; RaycastInteractor does the looking and the using.
/// </summary>
public class Interactible : MonoBehaviour
{
    public bool CanInteractWith = true;

    // Set in the inspector; ProgrammaticOnInteract is the one set from code.
    public UnityEvent OnInteract = new UnityEvent();

    public Action ProgrammaticOnInteract;

    public AudioClip InteractSound;

    public bool DestroyOnInteract;
}
