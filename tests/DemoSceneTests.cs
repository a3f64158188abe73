using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps the scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DemoSceneTests
{
    public DemoSceneTests() => EngineLoop.Clear();

    [Fact]
    public void StartBuildsFlyingObjectsAndLightsThatSpinAndDrift()
    {
        DemoSceneBuilder builder = new GameObject().AddComponent<DemoSceneBuilder>();
        (builder.NumberOfObjects, builder.NumberOfLights, builder.Meshes) = (3, 2, new[] {new Mesh(), new Mesh()});
        EngineLoop.RunFrame(0);

        Transform[] children = builder.transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] {"Flying Object #0", "Flying Object #1", "Flying Object #2", "Flying Light #0", "Flying Light #1"},
            children.Select(child => child.name));
        foreach (Transform child in children)
        {
            Light light = child.GetComponent<Light>();
            Material material = child.GetComponent<MeshRenderer>().material;
            Assert.Contains(child.GetComponent<MeshFilter>().sharedMesh, light == null ? builder.Meshes : builder.Meshes.Take(1));
            Assert.Equal(light == null ? "Legacy Shaders/Parallax Specular" : "Unlit/Color", material.shader.name);
            if (light != null) Assert.Equal((light.color, 1.5f), (material.GetColor("_Color"), light.intensity));
            child.GetComponent<DemoFlyingObject>().Bounds = 100;
        }

        Assert.Equal(2, children.Count(child => child.GetComponent<Light>() != null));
        Vector3[] before = children.Select(child => child.position).ToArray();
        EngineLoop.RunFrame(0.5f);
        for (int i = 0; i < children.Length; i++)
        {
            Assert.Equal(0.5f, (children[i].position - before[i]).magnitude, 0.001f);
            Assert.NotEqual(Quaternion.identity, children[i].rotation);
        }
    }

    [Fact]
    public void FlyingObjectWrapsToTheOppositeFacePastBounds()
    {
        DemoFlyingObject flying = new GameObject().AddComponent<DemoFlyingObject>();
        flying.transform.position = new Vector3(10.5f, -10.5f, 3);
        EngineLoop.RunFrame(0.001f);

        Assert.True((flying.transform.position - new Vector3(-9.5f, 9.5f, 3)).magnitude < 0.01f);
    }
}
