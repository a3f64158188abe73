// Stand-in for the Unity engine (not Unity's code): resources, asset bundles, the application's folders, the
// display and the quality levels, with only what the project's scripts, the example and the tests use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // Not part of the engine's API: puts an asset at a path, as a Resources folder of the project would.
        public static void Add(string path, Object asset) => _assets[path] = asset;
        public static T Load<T>(string path) where T : Object => _assets.GetValueOrDefault(path) as T;
    }

    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> _files = new Dictionary<string, AssetBundle>();
        private Object[] _assets;

        // Not part of the engine's API: puts a bundle of the assets at a path, as building bundles would.
        public static void Build(string path, params Object[] assets) => _files[path] = new AssetBundle {_assets = assets};
        public static AssetBundle LoadFromFile(string path) => _files.GetValueOrDefault(path);
        public T LoadAsset<T>(string name) where T : Object => _assets.OfType<T>().FirstOrDefault(a => a.name == name);

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) _assets.ToList().ForEach(DestroyImmediate);
        }
    }

    // The folders can be pointed elsewhere, and isEditor set, by the example and the tests.
    public static class Application
    {
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d");

        public static string streamingAssetsPath { get; set; } = "StreamingAssets";
        public static bool isEditor { get; set; }
    }

    public struct Resolution
    {
        public int width, height;
        public Resolution(int width, int height) => (this.width, this.height) = (width, height);
    }

    public static class Screen
    {
        public static Resolution[] resolutions { get; } =
            {new Resolution(1280, 720), new Resolution(1600, 900), new Resolution(1920, 1080), new Resolution(2560, 1440)};

        public static Resolution currentResolution { get; } = resolutions[2];
        public static bool fullScreen { get; } = true;
    }

    public static class QualitySettings
    {
        public static string[] names { get; } = {"Very Low", "Low", "Medium", "High", "Very High", "Ultra"};
        public static int GetQualityLevel() => 3;
    }
}
