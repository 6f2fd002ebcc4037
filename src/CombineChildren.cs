/*
 * Merges the meshes under this object into one new child per material name, so several meshes can
 * draw as one renderer. First it collects every material name used by child MeshRenderers. Then it
 * gives each child mesh that has exactly one material a transform relative to this object and
 * removes that child's renderer. Last, it builds a "Combined mesh" child for each name from the
 * meshes gathered under it.
 */
using System.Collections.Generic;

using UnityEngine;

/// Combine meshes on children of this object.
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
    void Start() {
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        // Both dictionaries are keyed by material name, so two materials that share a name are
        // merged under the first one found.
        Dictionary<string, List<CombineInstance>> combines = new Dictionary<string, List<CombineInstance>>();
        Dictionary<string, Material> materials = new Dictionary<string, Material>();
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in meshRenderers) {
            foreach (Material material in meshRenderer.sharedMaterials) {
                if (material != null && !combines.ContainsKey(material.name)) {
                    combines.Add(material.name, new List<CombineInstance>());
                    materials.Add(material.name, material);
                }
            }
        }

        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in meshFilters) {
            if (meshFilter.sharedMesh == null) {
                continue;
            }
            Renderer curRenderer = meshFilter.GetComponent<Renderer>();

            if (curRenderer.sharedMaterial == null) {
                continue;
            }

            // Meshes with more than one material keep their own renderer and are left out of the
            // merge.
            if (curRenderer.sharedMaterials.Length > 1) {
                continue;
            }

            CombineInstance ci = new CombineInstance();

            ci.mesh = meshFilter.sharedMesh;
            // Child world matrix times this object's world-to-local matrix places the vertices in
            // this object's local space, which matches the new child's identity local transform.
            ci.transform = myTransform * meshFilter.transform.localToWorldMatrix;

            combines[curRenderer.sharedMaterial.name].Add(ci);
            // Only the renderer is destroyed; the child's MeshFilter and its mesh stay.
            Destroy(curRenderer);
        }
        // A material that appears only on multi-material renderers still gets a Combined mesh
        // child, but nothing is merged into it.
        foreach (Material material in materials.Values) {
            GameObject go = new GameObject("Combined mesh");
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            MeshFilter meshFilter = go.AddComponent<MeshFilter>();
            meshFilter.mesh.CombineMeshes(combines[material.name].ToArray(), true, true);
            MeshRenderer mRenderer = go.AddComponent<MeshRenderer>();
            mRenderer.material = material;
        }
    }
    /// <summary>
    /// Hides the renderer when mName is one of the three listed names; any other name leaves it
    /// unchanged.
    /// </summary>
    void OnRequestToDisableMeshRenderer(string mName, MeshRenderer mRenderer) {
        switch (mName) {
            case "lambert3":
            case "lambert1":
            case "Gray_Mat":
                mRenderer.enabled = false;
                break;
        }
    }
}
