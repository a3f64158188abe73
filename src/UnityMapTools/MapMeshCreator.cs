/*
 * Builds Unity GameObjects from a Quake-format map file. The file is parsed, and each entity
 * becomes a GameObject made by the properties object. Brush solids under an entity are merged into
 * one mesh with one submesh per texture, and that mesh is used for both rendering and collision.
 * Map coordinates have their Y and Z swapped and are multiplied by UnitScaleFactor. Materials come
 * through a MaterialCache that is replaced at the start of every CreateMapOnObject call, and
 * ReimportMap rebuilds a map in place on its existing object while keeping children that lack the
 * UnityMapToolsManaged marker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sledge.Formats.Map.Formats;
using Sledge.Formats.Map.Objects;
using UnityEngine;

namespace UnityMapTools
{
    public class MapMeshCreator
    {
        protected readonly QuakeMapFormat _mapLoader = new QuakeMapFormat();
        /// <summary>
        /// Reassigned by each CreateMapOnObject call, so cached materials are shared only within
        /// one import; buildSolidMesh relies on it having been set first.
        /// </summary>
        protected MaterialCache _materialCache;

        /// <summary>
        /// The container gets the marker component and an ImportedMap holding the path and
        /// properties, which is what ReimportMap later reads back to rebuild the same map.
        /// </summary>
        public GameObject CreateMapObject(string pathToMap, MapMeshCreatorProperties properties)
        {
            GameObject containerObject = new GameObject(System.IO.Path.GetFileName(pathToMap));
            containerObject.AddComponent<UnityMapToolsManaged>();

            ImportedMap importedMap = containerObject.AddComponent<ImportedMap>();
            importedMap.PathToMap = pathToMap;
            importedMap.ImportProperties = properties;

            return CreateMapOnObject(pathToMap, properties, containerObject);
        }

        public GameObject CreateMapOnObject(string pathToMap, MapMeshCreatorProperties properties, GameObject gameObject)
        {
            _materialCache = new MaterialCache(properties);

            Map mapData = _mapLoader.ReadFromFile(pathToMap);
            IEnumerable<Entity> entities = mapData.Worldspawn.Find(o => o is Entity).Cast<Entity>();
            List<GameObject> builtEntities = buildEntities(entities, properties);
            foreach (GameObject entityObj in builtEntities)
            {
                // Passing false keeps each entity's local position, so the origin set in
                // applyEntityTransform becomes relative to the map object rather than world space.
                entityObj.transform.SetParent(gameObject.transform, false);
            }

            return gameObject;
        }

        public GameObject ReimportMap(ImportedMap map)
        {
            // Hidden, unsaved holder that parks the user-added children while the managed ones are
            // torn down and rebuilt.
            GameObject tempHolder = new GameObject() {hideFlags = HideFlags.HideAndDontSave};
            GameObject newObject = null;
            try
            {
                // The editor path uses DestroyImmediate because Destroy is deferred and is not
                // allowed outside play mode, so managed objects are collected first and destroyed
                // only after the loop.
                if (Application.isEditor)
                {
                    List<GameObject> toDestroy = new List<GameObject>();
                    // The children are copied to a list first because SetParent and destruction
                    // change the transform's child set while it is being walked.
                    foreach (Transform child in map.gameObject.transform.Cast<Transform>().ToList())
                    {
                        if (child.GetComponent<UnityMapToolsManaged>() == null)
                        {
                            child.SetParent(tempHolder.transform);
                        }
                        else
                        {
                            toDestroy.Add(child.gameObject);
                        }
                    }

                    foreach (GameObject go in toDestroy)
                    {
                        UnityEngine.Object.DestroyImmediate(go);
                    }
                }
                else
                {
                    // At runtime Destroy only marks the objects for removal at the end of the
                    // frame.
                    foreach (Transform child in map.gameObject.transform.Cast<Transform>().ToList())
                    {
                        if (child.GetComponent<UnityMapToolsManaged>() == null)
                        {
                            child.SetParent(tempHolder.transform);
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(child.gameObject);
                        }
                    }
                }

                // Rebuilds onto the same GameObject with the stored path and properties, so
                // newObject is map.gameObject itself.
                newObject = CreateMapOnObject(map.PathToMap, map.ImportProperties, map.gameObject);

                // Parked children are moved back after the rebuild, so they come after the newly
                // built entities in the child order.
                foreach (Transform child in tempHolder.transform.Cast<Transform>().ToList())
                {
                    child.SetParent(newObject.transform);
                }

                return newObject;
            }
            finally
            {
                // The holder is destroyed on every exit, including when the rebuild throws.
                if (Application.isEditor)
                    UnityEngine.Object.DestroyImmediate(tempHolder);
                else
                    UnityEngine.Object.Destroy(tempHolder);
            }
        }

        /// <summary>
        /// Entities for which CreateEntity returns null are skipped entirely and leave no object
        /// behind. Only Solid objects found directly in an entity's Children are meshed, and an
        /// entity with none keeps only what CreateEntity gave it.
        /// </summary>
        private List<GameObject> buildEntities(IEnumerable<Entity> entities, MapMeshCreatorProperties properties)
        {
            List<GameObject> builtEntities = new List<GameObject>();
            foreach (Entity entity in entities)
            {
                List<Solid> solids = entity.Children.OfType<Solid>().ToList();

                GameObject entityObj = properties.CreateEntity(entity);
                if (entityObj == null)
                    continue;
                entityObj.AddComponent<UnityMapToolsManaged>();
                applyEntityTransform(entity, entityObj, properties);

                if (solids.Count > 0)
                {
                    MeshRenderer renderer = entityObj.AddComponent<MeshRenderer>();
                    MeshFilter filter = entityObj.AddComponent<MeshFilter>();

                    BuiltMesh mesh = buildSolidMesh(solids, properties);
                    filter.mesh = mesh.Mesh;
                    renderer.sharedMaterials = mesh.Materials;

                    // The collider shares the render mesh, so its collision shape covers every
                    // drawn face but not the faces dropped as NoDraw.
                    entityObj.AddComponent<MeshCollider>().sharedMesh = mesh.Mesh;
                }

                builtEntities.Add(entityObj);
            }

            return builtEntities;
        }

        /// <summary>
        /// Reads the space-separated "origin" key and turns the "angle" key into a yaw about
        /// Unity's up axis. For example, "64 128 32" becomes Unity (64, 32, 128) times
        /// UnitScaleFactor, which is (2, 1, 4) at the default 1/32. Parsing uses the invariant
        /// culture, so "1.5" parses under any locale. A malformed origin logs an error and returns,
        /// so the angle is not applied either, and missing keys leave the transform as it was.
        /// </summary>
        private void applyEntityTransform(Entity entity, GameObject entityObj, MapMeshCreatorProperties properties)
        {
            // origin
            if (entity.Properties.TryGetValue("origin", out string origin))
            {
                string[] components = origin.Split(' ');
                if (components.Length != 3)
                {
                    Debug.LogError($"Unable to position entity '{entity.ClassName}' with origin '{origin}' - invalid origin");
                    return;
                }

                Vector3 originVec = new Vector3();
                for (int i = 0; i < 3; i++)
                {
                    if (!float.TryParse(components[i], NumberStyles.Float, CultureInfo.InvariantCulture,
                        out float result))
                    {
                        Debug.LogError(
                            $"Unable to position entity '{entity.ClassName}' with origin '{origin}' - invalid origin component '{components[i]}'");
                        return;
                    }

                    originVec[i] = result;
                }

                // Y and Z are swapped, making the map's Z axis Unity's up axis.
                Vector3 unityOrigin = new Vector3(originVec.x, originVec.z, originVec.y);
                entityObj.transform.position = unityOrigin * properties.UnitScaleFactor;
            }

            // angle
            if (entity.Properties.TryGetValue("angle", out string angularDegrees))
            {
                if (!float.TryParse(angularDegrees, NumberStyles.Float, CultureInfo.InvariantCulture,
                    out float degrees))
                {
                    Debug.LogError(
                        $"Unable to position entity '{entity.ClassName}' with origin '{origin}' - invalid angle '{angularDegrees}'");
                    return;
                }

                entityObj.transform.rotation = Quaternion.AngleAxis(degrees, Vector3.up);
            }
        }

        /// <summary>
        /// Groups all faces of all the solids by texture name. Each group that is kept adds one
        /// material and one submesh, so materials[i] always describes submesh i. Each face adds its
        /// own copy of its vertices, so no vertex is shared between faces and RecalculateNormals
        /// gives every face a flat normal.
        /// </summary>
        private BuiltMesh buildSolidMesh(IEnumerable<Solid> solids, MapMeshCreatorProperties properties)
        {
            Mesh mesh = new Mesh();
            List<Vector3> verts = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<List<int>> submeshes = new List<List<int>>();
            List<Material> materials = new List<Material>();

            List<Face> faces = new List<Face>();
            foreach (Solid solid in solids)
            {
                // Called before the faces are copied, so their Vertices are ready for use below.
                solid.ComputeVertices();
                faces.AddRange(solid.Faces);
            }

            int vertOffset = 0;
            foreach (IGrouping<string, Face> faceMatGroup in faces.GroupBy(f => f.TextureName))
            {
                string texName = faceMatGroup.Key;
                List<int> submeshTri = new List<int>();

                Material material = _materialCache.GetMaterial(texName);
                // A NoDraw group is skipped before any vertices or material are added, which keeps
                // materials and submeshes aligned. A failed material load yields null, which is
                // still kept and gives its faces UV (0, 0).
                if (properties.NoDrawMaterials.Contains(material))
                    continue;
                materials.Add(material);

                foreach (Face face in faceMatGroup)
                {
                    foreach (System.Numerics.Vector3 vert in face.Vertices)
                    {
                        Vector3 v = new Vector3(vert.X, vert.Z, vert.Y);
                        verts.Add(v * properties.UnitScaleFactor);
                        // The UV is computed from the unscaled position v, so texture scaling
                        // stays in map units whatever UnitScaleFactor is.
                        uvs.Add(calculateTexCoords(face, v, material == null ? null : material.mainTexture, properties));
                    }

                    // Fans each convex face from its first vertex, so n vertices give n - 2
                    // triangles. For a quad starting at vertOffset 4 this adds (4, 5, 6) and (4,
                    // 6, 7).
                    for (int i = vertOffset; i < vertOffset + face.Vertices.Count - 2; i++)
                    {
                        submeshTri.Add(vertOffset);
                        submeshTri.Add(i + 1);
                        submeshTri.Add(i + 2);
                    }

                    // vertOffset counts across all groups, since verts is one list shared by every
                    // submesh.
                    vertOffset += face.Vertices.Count;
                }

                submeshes.Add(submeshTri);
            }

            mesh.SetVertices(verts);
            mesh.SetUVs(0, uvs);
            mesh.subMeshCount = submeshes.Count;
            for (int i = 0; i < submeshes.Count; i++)
            {
                mesh.SetTriangles(submeshes[i], i);
            }
            mesh.RecalculateNormals();

            return new BuiltMesh(mesh, materials.ToArray());
        }

        /// <summary>
        /// Projects the vertex onto the face's texture axes, divides by the texture size times the
        /// face scale, and then adds the shift measured in texture widths. Example: width 64,
        /// XScale 1, XShift 16 and a dot product of 32 give u = 32 / 64 + 16 / 64 = 0.75. The V
        /// axis and the V shift are negated, which flips V.
        /// </summary>
        private Vector2 calculateTexCoords(Surface surf, Vector3 vert, Texture tex, MapMeshCreatorProperties properties)
        {
            // A missing texture or a zero-sized one yields (0, 0) instead of dividing by zero.
            if (tex == null || tex.width <= 0 || tex.height <= 0) return Vector2.zero;
            float uScale = tex.width * surf.XScale;
            float uShift = surf.XShift / tex.width;
            float vScale = tex.height * surf.YScale;
            float vShift = -surf.YShift / tex.height;

            // The axes get the same Y/Z swap as the vertex, so the dot product equals the one
            // taken in map space.
            Vector3 uVec = new Vector3(surf.UAxis.X, surf.UAxis.Z, surf.UAxis.Y);
            Vector3 vVec = -new Vector3(surf.VAxis.X, surf.VAxis.Z, surf.VAxis.Y);

            float u = Vector3.Dot(vert, uVec) / uScale + uShift;
            float v = Vector3.Dot(vert, vVec) / vScale + vShift;

            return new Vector2(u, v);
        }
        
        /// <summary>
        /// Pairs the mesh with its materials in submesh order, ready to assign to a MeshRenderer.
        /// </summary>
        internal class BuiltMesh
        {
            public Mesh Mesh;
            public Material[] Materials;

            public BuiltMesh(Mesh mesh, Material[] materials)
            {
                Mesh = mesh;
                Materials = materials;
            }
        }
    }
}
