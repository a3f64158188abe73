/*
 * Each frame, casts a ray from the camera to find the Interactible the player is aiming at and
 * reports changes of target through OnChangeLookingAt. A left click then runs the target's
 * interaction callbacks, plays its sound and may destroy it. Nothing is updated while the FPS
 * controller is disabled or not accepting input.
 */
using System;
using TheFirstPerson;
using Torii.Util;
using UnityEngine;

public class RaycastInteractor : MonoBehaviour
{
    [Header("Properties")] public FloatVariable MaxInteractionDistance;

    [Header("Components")] public Camera Camera;

    public FPSController PlayerController;

    public Action<Interactible> OnChangeLookingAt;

    public void Start()
    {
        // All layers except "Player" are tested, so the ray cannot stop on the player's own
        // collider.
        _raycastLayerMask = ~LayerMask.GetMask("Player");
    }

    public void Update()
    {
        // While input is blocked, the current target is not refreshed, so no change event fires
        // until input resumes.
        if (!PlayerController.enabled) return;
        if (!PlayerController.AcceptingInput) return;

        updateLookingAt();
        handleInteraction();
    }

    private void updateLookingAt()
    {
        _lookingAt = getInteractibleLookingAt();
        // Listeners hear only transitions, including a change to null when the player looks away.
        if (_lookingAt != _lastLookingAt) OnChangeLookingAt?.Invoke(_lookingAt);
        _lastLookingAt = _lookingAt;
    }

    private void handleInteraction()
    {
        if (Input.GetMouseButtonDown(0) && _lookingAt != null && _lookingAt.CanInteractWith)
        {
            _lookingAt.OnInteract?.Invoke();
            _lookingAt.ProgrammaticOnInteract?.Invoke();

            if (_lookingAt.InteractSound != null)
            {
                AudioPlayer.Instance.PlayClip(_lookingAt.InteractSound, false, "SFX");
            }

            if (_lookingAt.DestroyOnInteract)
            {
                // Listeners are told the target is gone before Destroy runs, since the destroyed
                // object will not produce a later change on its own.
                OnChangeLookingAt?.Invoke(null);
                Destroy(_lookingAt.gameObject);
            }
        }
    }

    private Interactible getInteractibleLookingAt()
    {
        RaycastHit hit;
        // Physics.Raycast reports only the nearest hit, so an Interactible behind any other
        // collider is not found.
        if (Physics.Raycast(new Ray(Camera.transform.position, Camera.transform.forward), out hit,
                MaxInteractionDistance, _raycastLayerMask))
        {
            var interactible = hit.collider.GetComponent<Interactible>();
            // A collider without an Interactible gives null from GetComponent. One that currently
            // refuses interaction is also turned into null, so it counts as looking at nothing.
            if (interactible != null && !interactible.CanInteractWith) return null;

            return interactible;
        }

        return null;
    }

    private Interactible _lookingAt, _lastLookingAt;
    private int _raycastLayerMask;
}
