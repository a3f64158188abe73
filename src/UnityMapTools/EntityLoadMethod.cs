namespace UnityMapTools
{
    /// <summary>
    /// Where entity prefabs come from: a Resources folder, an asset bundle, or MapMeshCreatorProperties.Hooks.
    /// </summary>
    public enum EntityLoadMethod
    {
        Resources,
        AssetBundle,
        Hook
    }
}
