// The start: does the engine's part as a scene would (creates the objects, runs frames, gives input) and prints
// what came of it. Usage: dotnet run --project example [path/to/map.map]
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TheFirstPerson;
using Torii.Util;
using UnityEngine;
using UnityEngine.Audio;
using UnityMapTools;

// Runs four demonstrations in turn: a generated scene, save data and settings, looking at and
// using an object, and a map import with reimport. Each builds its objects in code, advances
// frames with EngineLoop.RunFrame where behaviour needs them, and prints what came of it; the two
// frame-driven sections end with EngineLoop.Clear.
Console.WriteLine("== Demo scene ==");
DemoSceneBuilder builder = new GameObject("Demo Scene").AddComponent<DemoSceneBuilder>();
(builder.NumberOfObjects, builder.NumberOfLights) = (5, 2);
builder.Meshes = new[] {new Mesh {name = "Cube"}, new Mesh {name = "Sphere"}};
// Sixty frames of 1/60 s, one second of game time in all.
for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame(1 / 60f);
// Enumerating a Transform yields its direct children, so each object the builder put under its own
// transform is printed.
foreach (Transform child in builder.transform)
{
    Light light = child.GetComponent<Light>();
    Console.WriteLine($"{child.name} at {child.position}, {child.GetComponent<MeshFilter>().sharedMesh.name}, " +
                      $"colour {child.GetComponent<MeshRenderer>().material.GetColor("_Color")}" +
                      (light == null ? "" : $", light {light.color} intensity {light.intensity}"));
}

EngineLoop.Clear();

Console.WriteLine("\n== Save game and settings ==");
SaveSystem saveSystem = ScriptableObject.CreateInstance<SaveSystem>();
SaveGameData save = saveSystem.CurrentData;
// The day type is DayNumber % 3 as a DayType, so on day 4 this would collect for a Red day.
save.GetCollectableData(DreamArea.Garden).Collect(save.GetDayType());
saveSystem.SaveGame();
Console.WriteLine($"Day {save.DayNumber} ({save.GetDayType()}), finished: {save.HasFinishedGame()}");
foreach (KeyValuePair<DreamArea, DreamDiaryCollectableData> area in save.CollectablesCollected)
    Console.WriteLine($"{area.Key}: {area.Value}");
Console.WriteLine("Saved to " + Path.Combine(saveSystem.SavePath, "save.sav"));

GameSettings settings = new GameSettings();
settings.OnSettingsChanged += () => Console.WriteLine($"Settings changed: resolution {settings.ResolutionIndex}");
// Screen.resolutions has four entries, so this assigns 4; the handler above prints ResolutionIndex
// as it stands whenever OnSettingsChanged is raised.
settings.ResolutionIndex = Screen.resolutions.Length;
Console.WriteLine(JsonConvert.SerializeObject(settings));

Console.WriteLine("\n== Looking at and using objects ==");
AudioPlayer audioPlayer = new GameObject("Audio").AddComponent<AudioPlayer>();
audioPlayer.MixerGroups.Add(new AudioMixerGroup {name = "SFX"});
GameObject player = new GameObject("Player") {layer = LayerMask.NameToLayer("Player")};
player.AddComponent<BoxCollider>().center = new Vector3(0, 0, 1); // the player's own hand, in the ray's path
RaycastInteractor interactor = player.AddComponent<RaycastInteractor>();
interactor.Camera = player.AddComponent<Camera>();
interactor.PlayerController = player.AddComponent<FPSController>();
// A FloatVariable converts implicitly to its Value, so the reach is 5 units; the cube placed at z
// 3 lies within it.
interactor.MaxInteractionDistance = ScriptableObject.CreateInstance<FloatVariable>();
interactor.MaxInteractionDistance.Value = 5;
interactor.OnChangeLookingAt += lookingAt =>
    Console.WriteLine("Looking at " + (lookingAt == null ? "nothing" : lookingAt.name));

GameObject cube = new GameObject("Cube");
cube.transform.position = new Vector3(0, 0, 3);
cube.AddComponent<BoxCollider>();
Interactible interactible = cube.AddComponent<Interactible>();
(interactible.InteractSound, interactible.DestroyOnInteract) = (new AudioClip {name = "pickup"}, true);
interactible.OnInteract.AddListener(() => Console.WriteLine("Interacted with the cube"));
// Only the middle frame passes a second argument, 0, as its input; the frames around it run with
// none.
EngineLoop.RunFrame(1 / 60f);
EngineLoop.RunFrame(1 / 60f, 0);
EngineLoop.RunFrame(1 / 60f);
// PlayClip adds one AudioSource per call, routed to the first MixerGroups entry whose name
// matches, so each source here is one played clip.
foreach (AudioSource source in audioPlayer.gameObject.GetComponents<AudioSource>())
    Console.WriteLine($"Played {source.clip.name} on {source.outputAudioMixerGroup.name}, playing: {source.isPlaying}");
Console.WriteLine($"Cube gone: {cube == null}");
EngineLoop.Clear();

Console.WriteLine("\n== Map import ==");
// The sample's materials and entity prefab, as the game's Resources folders would hold them.
foreach (string texture in new[] {"stone", "brick"})
    Resources.Add("materials/" + texture,
        new Material(Shader.Find("Standard")) {name = texture, mainTexture = new Texture2D(64, 64)});
GameObject lampPrefab = new GameObject("info_lamp");
lampPrefab.AddComponent<Lamp>();
Resources.Add("entities/info_lamp", lampPrefab);

MapMeshCreatorProperties properties = new MapMeshCreatorProperties
    {MaterialBasePath = "materials", EntityBasePath = "entities"};
// The first command-line argument, if given, names the map; otherwise sample.map beside the built
// program is read.
string mapPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample.map");
MapMeshCreator creator = new MapMeshCreator();
GameObject map = creator.CreateMapObject(mapPath, properties);
new GameObject("Hand-placed crate").transform.SetParent(map.transform);
printHierarchy(map.transform, "");
Console.WriteLine("-- after reimport --");
// ImportedMap on the map object holds the path and properties of the first import, which
// ReimportMap is given.
printHierarchy(creator.ReimportMap(map.GetComponent<ImportedMap>()).transform, "");

// Prints one transform with its mesh and lamp details, then recurses into each child two spaces
// further in.
void printHierarchy(Transform transform, string indent)
{
    Console.WriteLine($"{indent}{transform.name} at {transform.position}, rotation {transform.rotation}");
    MeshFilter filter = transform.GetComponent<MeshFilter>();
    // Three indices make one triangle, so 36 indices print as 12 triangles; the null check in the
    // condition skips objects without a mesh.
    for (int i = 0; filter != null && i < filter.sharedMesh.subMeshCount; i++)
        Console.WriteLine($"{indent}  submesh {i}: {filter.sharedMesh.GetTriangles(i).Length / 3} triangles, " +
                          $"material {transform.GetComponent<MeshRenderer>().sharedMaterials[i]?.name ?? "none"}");
    if (filter != null) Console.WriteLine($"{indent}  {filter.sharedMesh.vertices.Length} vertices");
    Lamp lamp = transform.GetComponent<Lamp>();
    if (lamp != null) Console.WriteLine($"{indent}  lamp: off {lamp.StartOff}, flicker {lamp.Flicker}, message '{lamp.Message}'");
    foreach (Transform child in transform) printHierarchy(child, indent + "  ");
}

// The script a game would put on its lamp prefab.
public class Lamp : BaseMapEntity
{
    /// <summary>
    /// Flag1 is the lowest bit: spawnflags 3 sets StartOff and Flicker, 2 only Flicker.
    /// </summary>
    [EntitySpawnflag(Spawnflag.Flag1)] public bool StartOff;
    [EntitySpawnflag(Spawnflag.Flag2)] public bool Flicker;
    [EntityProperty("message")] public string Message;
    /// <summary>
    /// Left empty: the marked fields are set before these calls, so the lamp needs nothing more.
    /// </summary>
    public override void ApplySpawnflags(int spawnflags) { }
    public override void ApplyProperties(Dictionary<string, string> properties) { }
}
