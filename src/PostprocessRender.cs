/*
 * Holds two render textures and a mask material; OnPostRender is empty.
 */
using UnityEngine;

public class PostprocessRender : MonoBehaviour {
		
	public RenderTexture postProcessTexture;
	public RenderTexture maskTexture;
	public Material maskMaterial;

	void OnPostRender () {
	}
}
