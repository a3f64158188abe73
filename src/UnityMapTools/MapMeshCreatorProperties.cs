/*
 * Holds the serialized import settings and does the loading they choose: materials and entity
 * objects come from Resources, from asset bundles under the streaming assets folder, or from a
 * MapMeshCreatorHooks asset. CreateEntity builds the object for a map entity and then fills its
 * BaseMapEntity components in two passes. The first pass uses reflection over members tagged with
 * spawnflag and property attributes, and the second calls the components' own Apply methods.
 * Loaded asset bundles are held in a static dictionary shared by every instance until
 * UnloadLoadedAssetBundles is called. Missing resources, bundles and assets are logged and yield
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Sledge.Formats.Map.Objects;
using UnityEngine;

namespace UnityMapTools
{
    [Serializable]
    public class MapMeshCreatorProperties
    {
        /// <summary>
        /// Converts map units into Unity units: at 1/32, a wall 64 units long becomes 2 units long.
        /// </summary>
        [SerializeField] public float UnitScaleFactor = (1.0f / 32.0f);
        [SerializeField] public Vector2Int UnitTexels = new Vector2Int(512, 512);
        
        [SerializeField] public EntityLoadMethod EntityLoadMethod = EntityLoadMethod.Resources;
        [SerializeField] public string EntityBasePath; // used for EntityLoadMethod.Resources
        [SerializeField] public string EntityAssetBundle; // used for EntityLoadMethod.AssetBundle
        /// <summary>
        /// Class names in this list become empty GameObjects named after the class, skipping prefab
        /// loading and initialiseEntity.
        /// </summary>
        [SerializeField] public List<string> NonPrefabEntities = new List<string>()
        {
            "worldspawn",
        };
        
        [SerializeField] public MaterialLoadLocation MaterialLoadLocation = MaterialLoadLocation.Resources;
        [SerializeField] public string MaterialBasePath; // used for MaterialLoadLocation.Resources
        [SerializeField] public string MaterialAssetBundlePath; // used for MaterialLoadLocation.AssetBundle
        /// <summary>
        /// Texture groups whose loaded material is in this list get no geometry; matching is by the
        /// Material instance that loading returns.
        /// </summary>
        [SerializeField] public List<Material> NoDrawMaterials = new List<Material>();

        /// <summary>
        /// Must be assigned when either load method is Hook, since it is called without a null
        /// check.
        /// </summary>
        [SerializeField] public MapMeshCreatorHooks Hooks;

        /// <summary>
        /// Static, so bundles persist across imports and instances; it is keyed by the path
        /// relative to the streaming assets folder.
        /// </summary>
        [NonSerialized]
        protected static readonly Dictionary<string, AssetBundle> _loadedAssetBundles = new Dictionary<string, AssetBundle>();
        
        public MapMeshCreatorProperties()
        {
        }
        
        /// <summary>
        /// Unload(true) also unloads the assets already taken from each bundle, so imported meshes
        /// still using those materials lose them.
        /// </summary>
        public void UnloadLoadedAssetBundles()
        {
            foreach (AssetBundle bundle in _loadedAssetBundles.Values)
            {
                bundle.Unload(true);
            }
            _loadedAssetBundles.Clear();
        }

        /// <summary>
        /// Load a material by texture name.
        /// </summary>
        public Material LoadMaterial(string textureName)
        {
            // Values outside the three known locations throw ArgumentOutOfRangeException.
            switch (MaterialLoadLocation)
            {
                case MaterialLoadLocation.Resources:
                    return loadMaterialFromResources(textureName);
                case MaterialLoadLocation.AssetBundle:
                    return loadMaterialFromAssetBundle(textureName);
                case MaterialLoadLocation.Hook:
                    return Hooks.CreateMaterial(textureName);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns null when loading fails, which makes buildEntities drop the entity; a loaded
        /// object without any BaseMapEntity component is still returned after a warning.
        /// </summary>
        public GameObject CreateEntity(Entity entity)
        {
            if (NonPrefabEntities.Contains(entity.ClassName))
            {
                return new GameObject(entity.ClassName);
            }

            GameObject entityObj = null;
            switch (EntityLoadMethod)
            {
                case EntityLoadMethod.Resources:
                    entityObj = loadEntityFromResources(entity.ClassName);
                    break;
                case EntityLoadMethod.AssetBundle:
                    entityObj = loadEntityFromAssetBundle(entity.ClassName);
                    break;
                case EntityLoadMethod.Hook:
                    entityObj = Hooks.CreateEntity(entity.ClassName);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (entityObj == null)
            {
                Debug.LogWarning($"Unable to initialise entity of class '{entity.ClassName}' - failed to load entity");
                return null;
            }
            
            initialiseEntity(entityObj, entity);

            return entityObj;
        }

        protected Material loadMaterialFromResources(string textureName)
        {
            // The texture name is joined under MaterialBasePath, and the result is looked up
            // inside the project's Resources folders.
            string materialPath = Path.Combine(MaterialBasePath, textureName);
            Material material = Resources.Load<Material>(materialPath);
            if (material == null)
            {
                Debug.LogError($"Unable to load material: could not find material resource at '{materialPath}'");
            }

            return material;
        }

        protected Material loadMaterialFromAssetBundle(string textureName)
        {
            // Splits at the first slash only: "walls/brick01" loads asset "brick01" from bundle
            // "walls" under MaterialAssetBundlePath, and "a/b/c" uses bundle "a" and asset "b/c".
            // A name with no slash cannot name a bundle and yields null.
            string[] split = textureName.Split(new char[] {'/'}, 2);
            if (split.Length < 2)
            {
                Debug.LogError($"Unable to load material: texture name '{textureName}' has no asset bundle path");
                return null;
            }
            string assetBundlePath = split[0];
            string materialName = split[1];
            string realPath = Path.Combine(MaterialAssetBundlePath, assetBundlePath);
            
            AssetBundle bundle = loadAssetBundle(realPath);
            if (bundle == null)
            {
                Debug.LogError($"Unable to load material: could not load asset bundle");
                return null;
            }

            Material material = bundle.LoadAsset<Material>(materialName);
            if (material == null)
            {
                Debug.LogError($"Unable to load material: could not load asset '{materialName}' from bundle '{realPath}'");
            }
            return material;
        }

        protected GameObject loadEntityFromResources(string entityName)
        {
            string entityPath = Path.Combine(EntityBasePath, entityName);
            GameObject entityPrefab = Resources.Load<GameObject>(entityPath);
            if (entityPrefab == null)
            {
                Debug.LogError($"Unable to load entity: could not find prefab resource at '{entityPath}'");
                return null;
            }

            // Instantiate clones the prefab, so each entity gets its own object and the prefab
            // asset itself is not modified.
            return UnityEngine.Object.Instantiate(entityPrefab);
        }

        protected GameObject loadEntityFromAssetBundle(string entityName)
        {
            // Every entity class comes from the single bundle named by EntityAssetBundle, which is
            // loaded once and then reused from the cache.
            AssetBundle bundle = loadAssetBundle(EntityAssetBundle);
            if (bundle == null)
            {
                Debug.LogError($"Unable to load entity: could not load asset bundle");
                return null;
            }

            GameObject entity = bundle.LoadAsset<GameObject>(entityName);
            if (entity == null)
            {
                Debug.LogError($"Unable to load entity: could not load asset '{entityName}' from bundle '{EntityAssetBundle}'");
                return null;
            }

            return UnityEngine.Object.Instantiate(entity);
        }

        /// <summary>
        /// Each BaseMapEntity component gets the attribute-driven values first and then its own
        /// ApplySpawnflags and ApplyProperties, so those methods see the automatically set values
        /// and may replace them.
        /// </summary>
        protected void initialiseEntity(GameObject entityObject, Entity entity)
        {
            BaseMapEntity[] mapEntities = entityObject.GetComponents<BaseMapEntity>();
            if (mapEntities.Length == 0)
            {
                Debug.LogWarning(String.Format("Entity prefab '{0}' did not have a BaseMapEntity-derived script.", entityObject));
                return;
            }

            foreach (BaseMapEntity mapEntity in mapEntities)
            {
                // perform automatic dumb spawnflag/property applying
                autoApplyEntitySpawnflags(mapEntity, entity.SpawnFlags);
                autoApplyEntityProperties(mapEntity, entity.Properties);
                
                mapEntity.ApplySpawnflags(entity.SpawnFlags);
                mapEntity.ApplyProperties(entity.Properties);
            }
        }

        /// <summary>
        /// Every bool member tagged with the spawnflag attribute is set, to true or false, by
        /// whether all bits of its flag are in the entity's spawnflags. With spawnflags 5, a member
        /// whose flag value is 4 gets true and one whose flag value is 2 gets false. Members of
        /// other types are logged and left alone.
        /// </summary>
        protected void autoApplyEntitySpawnflags(BaseMapEntity entity, int spawnflags)
        {
            Type entityType = entity.GetType();

            var spawnflagProps = entityType.GetPropertiesWithAttribute<EntitySpawnflagAttribute>();
            var spawnflagFields = entityType.GetFieldsWithAttribute<EntitySpawnflagAttribute>();
            Spawnflag parsedSpawnflags = (Spawnflag) spawnflags;

            foreach (PropertyInfo prop in spawnflagProps)
            {
                if (prop.PropertyType != typeof(bool))
                {
                    Debug.LogError($"Unable to auto set spawnflag on property '{prop.Name}' of entity '{entity}' - " +
                                    $"property type '{prop.PropertyType}' was not bool.");
                    continue;
                }
                var attr = prop.GetAttribute<EntitySpawnflagAttribute>();
                // sets the property with whether the flags set contain that flag
                prop.SetValue(entity, parsedSpawnflags.HasFlag(attr.Spawnflag));
            }
            
            foreach (FieldInfo field in spawnflagFields)
            {
                if (field.FieldType != typeof(bool))
                {
                    Debug.LogError($"Unable to auto set spawnflag on property '{field.Name}' of entity '{entity}' - " +
                                   $"property type '{field.FieldType}' was not bool.");
                    continue;
                }
                var attr = field.GetAttribute<EntitySpawnflagAttribute>();
                // sets the property with whether the flags set contain that flag
                field.SetValue(entity, parsedSpawnflags.HasFlag(attr.Spawnflag));
            }
        }

        /// <summary>
        /// A tagged member reads the map key given in its attribute, or its own name when that key
        /// is empty, and keys missing from the entity leave the member unchanged. A value that
        /// cannot be converted to the member's type makes Convert.ChangeType throw, and the
        /// exception propagates out of CreateEntity.
        /// </summary>
        protected void autoApplyEntityProperties(BaseMapEntity entity, Dictionary<string,string> properties)
        {
            Type entityType = entity.GetType();

            var propertyProps = entityType.GetPropertiesWithAttribute<EntityPropertyAttribute>();
            var propertyFields = entityType.GetFieldsWithAttribute<EntityPropertyAttribute>();

            foreach (PropertyInfo prop in propertyProps)
            {
                var attr = prop.GetAttribute<EntityPropertyAttribute>();
                string key = String.IsNullOrEmpty(attr.Key) ? prop.Name : attr.Key;
                if (properties.TryGetValue(key, out string value))
                    prop.SetValue(entity, convertPropertyValue(value, prop.PropertyType));
            }
            
            foreach (FieldInfo field in propertyFields)
            {
                var attr = field.GetAttribute<EntityPropertyAttribute>();
                string key = String.IsNullOrEmpty(attr.Key) ? field.Name : attr.Key;
                if (properties.TryGetValue(key, out string value))
                    field.SetValue(entity, convertPropertyValue(value, field.FieldType));
            }
        }

        // map values are strings: convert each to the member's type, where a bool may also be written as 0 or 1
        protected static object convertPropertyValue(string value, Type type) =>
            type == typeof(bool) && int.TryParse(value, out int number)
                ? number != 0
                : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

        protected AssetBundle loadAssetBundle(string pathToBundle)
        {
            // The full path is built under Application.streamingAssetsPath, but the cache key is
            // the relative path passed in.
            string realPath = Path.Combine(Application.streamingAssetsPath, pathToBundle);
            if (_loadedAssetBundles.ContainsKey(pathToBundle))
            {
                return _loadedAssetBundles[pathToBundle];
            }
            
            // A failed load is not cached, so later calls try the file again.
            AssetBundle bundle = AssetBundle.LoadFromFile(realPath);
            if (bundle == null)
            {
                Debug.LogError($"Unable to load asset bundle: Failed to load asset bundle at '{realPath}'");
                return null;
            }

            _loadedAssetBundles[pathToBundle] = bundle;
            return bundle;
        }
    }
}
