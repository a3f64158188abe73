/*
 * Fills the scene once at start with NumberOfObjects mesh objects and NumberOfLights small lit
 * markers, all children of this object and each given a DemoFlyingObject so it drifts and spins.
 * Objects take a random mesh from Meshes and lights take the first, so Meshes needs at least one
 * element.
 */
using UnityEngine;
public class DemoSceneBuilder : MonoBehaviour
{
  public uint NumberOfObjects = 20;
  public uint NumberOfLights = 10;
  public uint Size = 10;
  [Space]
  public Mesh[] Meshes;
  // Use this for initialization
  void Start()
  {
    // Objects
    for (int x = 0; x < NumberOfObjects; x++)
    {
      GameObject go = new GameObject("Flying Object #" + x);
      go.transform.parent = transform;
      go.transform.position = new Vector3(Random.Range(-Size, Size),
                                          Random.Range(-Size, Size),
                                          Random.Range(-Size, Size));
      go.AddComponent<MeshFilter>();
      go.AddComponent<MeshRenderer>();
      go.AddComponent<DemoFlyingObject>();
      // The integer Random.Range excludes its maximum, so the index runs from 0 to Meshes.Length -
      // 1.
      go.GetComponent<MeshFilter>().sharedMesh = Meshes[Random.Range(0, Meshes.Length)];
      Material mat = new Material(Shader.Find("Legacy Shaders/Parallax Specular"));
      // Full saturation and value with a random hue gives a vivid colour.
      mat.SetColor("_Color", Color.HSVToRGB(UnityEngine.Random.value, 1f, 1f));
      go.GetComponent<MeshRenderer>().material = mat;
    }
    // Lights
    for (int x = 0; x < NumberOfLights; x++)
    {
      GameObject go = new GameObject("Flying Light #" + x);
      Color c = Color.HSVToRGB(UnityEngine.Random.value, 1f, 1f);
      go.transform.parent = transform;
      // These are integer overloads, so each coordinate is a whole number from -10 to 9.
      go.transform.position = new Vector3(UnityEngine.Random.Range(-10, 10),
                                          UnityEngine.Random.Range(-10, 10),
                                          UnityEngine.Random.Range(-10, 10));
      go.transform.localScale = Vector3.one * 0.4f;
      go.AddComponent<MeshFilter>();
      go.AddComponent<MeshRenderer>();
      go.AddComponent<DemoFlyingObject>();
      go.AddComponent<Light>();
      Material mat = new Material(Shader.Find("Unlit/Color"));
      // The unlit marker and the Light share colour c, so each marker shows the colour it casts.
      mat.SetColor("_Color", c);
      go.GetComponent<MeshFilter>().sharedMesh = Meshes[0];
      go.GetComponent<MeshRenderer>().material = mat;
      go.GetComponent<Light>().color = c;
      go.GetComponent<Light>().intensity = 1.5f;
    }
  }
}
