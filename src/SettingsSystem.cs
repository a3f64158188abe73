using System;
using UnityEngine;

public static class SettingsSystem
{
    /// <summary>
    /// Where the current resolution stands in Screen.resolutions, or -1 when it is not one of them.
    /// </summary>
    public static int GetCurrentResolutionIndex()
    {
        return Array.IndexOf(Screen.resolutions, Screen.currentResolution);
    }

    public static int GetCurrentQualityIndex()
    {
        return QualitySettings.GetQualityLevel();
    }
}
