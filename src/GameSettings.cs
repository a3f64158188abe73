/*
 * Holds the player's display, audio and control settings. Newtonsoft serializes only the private
 * backing fields that carry JsonProperty. Each public setter stores the value and then raises
 * OnSettingsChanged so listeners can apply it. The constructor seeds the fields from the current
 * screen and quality state.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class GameSettings
{
    /// <summary>
    /// This is raised on every set, even when the new value equals the old one.
    /// </summary>
    public Action OnSettingsChanged;

    [JsonProperty("Resolution")] private int _resolutionIndex;
    public int ResolutionIndex
    {
        get { return _resolutionIndex; }
        set
        {
            _resolutionIndex = value;
            // Out-of-range indices wrap around instead of being rejected. With 4 resolutions,
            // setting -1 gives 3 and setting 4 gives 0, so stepping left or right past either end
            // cycles the list.
            if (_resolutionIndex < 0) _resolutionIndex = Screen.resolutions.Length - 1;
            if (_resolutionIndex > Screen.resolutions.Length - 1) _resolutionIndex = 0;
            OnSettingsChanged?.Invoke();
        }
    }

    [JsonProperty("Quality")] private int _qualityIndex;
    public int QualityIndex
    {
        get { return _qualityIndex; }
        set
        {
            _qualityIndex = value;
            // Quality wraps in the same way. With 6 quality levels, -1 becomes 5 and 6 becomes 0.
            if (_qualityIndex < 0) _qualityIndex = QualitySettings.names.Length - 1;
            if (_qualityIndex > QualitySettings.names.Length - 1) _qualityIndex = 0;
            OnSettingsChanged?.Invoke();
        }
    }

    [JsonProperty("Fullscreen")] private bool _fullscreen;
    public bool Fullscreen
    {
        get { return _fullscreen; }
        set
        {
            _fullscreen = value;
            OnSettingsChanged?.Invoke();
        }
    }

    [JsonProperty("Volume")] private float _volume;
    public float Volume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            OnSettingsChanged?.Invoke();
        }
    }

    [JsonProperty("Sensitivity")] private float _sensitivity;
    public float Sensitivity
    {
        get { return _sensitivity; }
        set
        {
            _sensitivity = value;
            OnSettingsChanged?.Invoke();
        }
    }

    /// <summary>
    /// The constructor assigns the backing fields directly, so building the defaults neither wraps
    /// indices nor raises OnSettingsChanged.
    /// </summary>
    public GameSettings()
    {
        _resolutionIndex = SettingsSystem.GetCurrentResolutionIndex();
        _qualityIndex = SettingsSystem.GetCurrentQualityIndex();
        _fullscreen = Screen.fullScreen;
        _volume = 100;
        _sensitivity = 5;
    }
}
