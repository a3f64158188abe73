/*
 * Default hook asset used when a load method is set to Hook. CreateMaterial wraps the Resources
 * texture "textures/<name>" in a Standard-shader material, and CreateEntity instantiates the
 * Resources prefab "entities/<name>" or returns null when it is missing; subclasses may override
 * either.
 */
using UnityEngine;

namespace UnityMapTools
{
    [CreateAssetMenu(menuName = "UnityMapTools/Default MapMeshCreator Hooks")]
    public class MapMeshCreatorHooks : ScriptableObject
    {
        public virtual Material CreateMaterial(string textureName)
        {
            Texture2D mainTexture = Resources.Load<Texture2D>($"textures/{textureName}");
            return new Material(Shader.Find("Standard")) {mainTexture = mainTexture};
        }

        public virtual GameObject CreateEntity(string entityName)
        {
            GameObject entityPrefab = Resources.Load<GameObject>($"entities/{entityName}");
            return entityPrefab == null ? null : Instantiate(entityPrefab);
        }
    }
}
