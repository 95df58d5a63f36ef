using UnityEngine;

/// <summary>
/// Puts a weapon paint on one renderer. tk2d puts the collection's material back whenever the sprite
/// changes, which is why weapons apply their paint again after SetSprite.
/// </summary>
public class WeaponCustomizationSprite : MonoBehaviour
{
	public string paintMaterialFolder = "WeaponCustomizations/";
	/// <summary>
	/// Overlays that only carry paint are hidden when the weapon has none.
	/// </summary>
	public bool hideWithoutPaint = true;
	/// <summary>
	/// The renderer to paint; this object's (or its first child's) when not set.
	/// </summary>
	public Renderer targetRenderer;

	private Color paintColor = Color.white;
	private Color matColor = Color.white;
	private bool defaultLookSaved;
	private Shader defaultShader;
	private Color defaultColor = Color.white;

	public void SetCustomization(WeaponCustomizationID id)
	{
		Renderer paintedRenderer = GetTargetRenderer();
		if (paintedRenderer == null)
		{
			return;
		}
		SaveDefaultLook(paintedRenderer);

		if (id == WeaponCustomizationID.None)
		{
			paintedRenderer.enabled = !hideWithoutPaint;
			Material ownMaterial = paintedRenderer.material;
			if (defaultShader != null)
			{
				ownMaterial.shader = defaultShader;
			}
			paintColor = defaultColor;
			ownMaterial.color = paintColor * matColor;
			return;
		}

		Material paint = Resources.Load<Material>(paintMaterialFolder + id);
		if (paint == null)
		{
			Debug.LogError("No weapon paint " + paintMaterialFolder + id);
			return;
		}

		paintedRenderer.enabled = true;
		Material material = paintedRenderer.material;
		if (paint.shader != null)
		{
			material.shader = paint.shader;
		}
		paintColor = paint.color;
		material.color = paintColor * matColor;
	}

	/// <summary>
	/// Tints the painted material, e.g. grey for a paint the player cannot have yet.
	/// </summary>
	public void SetMatColor(Color color)
	{
		matColor = color;
		Renderer paintedRenderer = GetTargetRenderer();
		if (paintedRenderer == null)
		{
			return;
		}
		SaveDefaultLook(paintedRenderer);
		paintedRenderer.material.color = paintColor * matColor;
	}

	private Renderer GetTargetRenderer()
	{
		if (targetRenderer == null)
		{
			targetRenderer = GetComponent<Renderer>();
			if (targetRenderer == null)
			{
				targetRenderer = GetComponentInChildren<Renderer>(true);
			}
		}
		return targetRenderer;
	}

	private void SaveDefaultLook(Renderer paintedRenderer)
	{
		if (defaultLookSaved)
		{
			return;
		}
		defaultLookSaved = true;
		Material material = paintedRenderer.sharedMaterial;
		if (material != null)
		{
			defaultShader = material.shader;
			defaultColor = material.color;
			paintColor = defaultColor;
		}
	}
}
