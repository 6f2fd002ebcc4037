using UnityEngine;
using UnityEngine.Rendering;

///Turns off shadow casting for all renderers under the tracks set
[ExecuteInEditMode]
public class RendererShadowsOff : MonoBehaviour
{
    [SerializeField] Transform tracksSet;
	void Start()
	{
		// Runs in edit mode too, so the shadow setting also changes on renderers in the editor.
		MeshRenderer[] mRenderers = tracksSet.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < mRenderers.Length; i++)
		{
            mRenderers[i].shadowCastingMode = ShadowCastingMode.Off;
		}
	}
}
