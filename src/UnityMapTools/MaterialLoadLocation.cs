namespace UnityMapTools
{
    /// <summary>
    /// Where the materials of textures come from: a Resources folder, asset bundles, or
    /// MapMeshCreatorProperties.Hooks.
    /// </summary>
    public enum MaterialLoadLocation
    {
        Resources,
        AssetBundle,
        Hook
    }
}
