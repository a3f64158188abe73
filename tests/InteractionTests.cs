using System.Collections.Generic;
using TheFirstPerson;
using Torii.Util;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class InteractionTests
{
    private readonly List<string> _events = new List<string>();
    private readonly RaycastInteractor _interactor;
    private readonly Interactible _cube;
    private readonly AudioPlayer _audioPlayer;

    // A player at the origin looking along z, with its own collider in the ray's path, and a cube 3 units ahead.
    public InteractionTests()
    {
        EngineLoop.Clear();
        _audioPlayer = new GameObject().AddComponent<AudioPlayer>();
        _audioPlayer.MixerGroups.Add(new AudioMixerGroup {name = "SFX"});
        GameObject player = new GameObject {layer = LayerMask.NameToLayer("Player")};
        player.AddComponent<BoxCollider>().center = new Vector3(0, 0, 1);
        _interactor = player.AddComponent<RaycastInteractor>();
        _interactor.Camera = player.AddComponent<Camera>();
        _interactor.PlayerController = player.AddComponent<FPSController>();
        _interactor.MaxInteractionDistance = ScriptableObject.CreateInstance<FloatVariable>();
        _interactor.MaxInteractionDistance.Value = 5;
        _interactor.OnChangeLookingAt += lookingAt => _events.Add(lookingAt == null ? "nothing" : lookingAt.name);

        GameObject cube = new GameObject("Cube");
        cube.transform.position = new Vector3(0, 0, 3);
        cube.AddComponent<BoxCollider>();
        _cube = cube.AddComponent<Interactible>();
        (_cube.InteractSound, _cube.DestroyOnInteract) = (new AudioClip(), true);
        _cube.OnInteract.AddListener(() => _events.Add("OnInteract"));
        _cube.ProgrammaticOnInteract += () => _events.Add("ProgrammaticOnInteract");
    }

    [Fact]
    public void ClickingTheObjectLookedAtUsesItPlaysItsSoundAndDestroysIt()
    {
        EngineLoop.RunFrame(0.02f);
        EngineLoop.RunFrame(0.02f, 0);
        EngineLoop.RunFrame(0.02f);

        Assert.Equal(new[] {"Cube", "OnInteract", "ProgrammaticOnInteract", "nothing"}, _events);
        AudioSource source = _audioPlayer.gameObject.GetComponent<AudioSource>();
        Assert.Equal((_cube.InteractSound, false, "SFX", true),
            (source.clip, source.loop, source.outputAudioMixerGroup.name, source.isPlaying));
        Assert.True(_cube == null);
    }

    [Fact]
    public void NothingHappensWhileInputIsBlocked()
    {
        _interactor.PlayerController.AcceptingInput = false;
        EngineLoop.RunFrame(0.02f, 0);
        (_interactor.PlayerController.AcceptingInput, _interactor.PlayerController.enabled) = (true, false);
        EngineLoop.RunFrame(0.02f, 0);

        Assert.Empty(_events);
        Assert.False(_cube == null);
    }

    [Fact]
    public void AnInteractibleThatRefusesCountsAsNone()
    {
        EngineLoop.RunFrame(0.02f);
        _cube.CanInteractWith = false;
        EngineLoop.RunFrame(0.02f, 0);

        Assert.Equal(new[] {"Cube", "nothing"}, _events);
        Assert.False(_cube == null);
    }
}
