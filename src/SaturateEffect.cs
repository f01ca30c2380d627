using UnityEngine;

/// <summary>
/// Full-screen post effect that sends saturationAmount and hueAmount to saturateShader every frame.
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class SaturateEffect : MonoBehaviour
{
	
	public Shader saturateShader;
	private Material saturateMaterial = null;
	public float saturationAmount = 0.9f;
	public float hueAmount = 0.9f;
	
	// Called when enabled
	void OnEnable()
	{
		// Passing true also turns the effect off on platforms without depth render textures.
		CheckSupport(true);
	}

	// Called to destroy the material used by this effect
	void OnDisable()
	{
		if(saturateMaterial) {
			// Uses DestroyImmediate because this also runs in edit mode, where Destroy is not
			// allowed.
			DestroyImmediate(saturateMaterial);
			saturateMaterial = null;
		}
	}

	// Called to create a material using shader
	public Material CheckShaderAndCreateMaterial (Shader s, Material m2Create) {
		// An existing material that already uses the same shader is reused, so a material is
		// created only once per shader.
		if (m2Create && (m2Create.shader == s))
			return m2Create;
		
		if (!s) { 
			Debug.LogWarning("PostEffects: missing shader for " + ToString());
			return null;
		}
		if (!s.isSupported) {
			Debug.LogWarning("The shader " + s.ToString() + " is not supported");
			return null;
		}
		
		m2Create = new Material (s);
		// DontSave keeps the runtime material out of the scene, so it must be destroyed by hand,
		// as OnDisable does.
		m2Create.hideFlags = HideFlags.DontSave;

		return m2Create;
	}

	// Called to check host support
	public void CheckSupport (bool needDepth) {
		// Check if support image effects and render textures
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
			Debug.Log("Disabling image effect as this platform doesn't support any");
			enabled = false;
		}

		// Check if supports render textures with depth
		if (needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)) {
			Debug.Log("Disabling image effect as depth textures are not supported on this platform."); 
			enabled = false;
		}
	}

	// Called when platform can't support an image effect
	void ReportAutoDisable () {
		Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
	}
	
	// For setting up shader material data
	bool CheckResources () {
		saturateMaterial = CheckShaderAndCreateMaterial(saturateShader, saturateMaterial);
		return saturateMaterial != null;
	}
	
	// Called by camera when destination render
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		if (CheckResources() == false) {
			Graphics.Blit (source, destination);
			return;
		}

		// Pass data to shader
		saturateMaterial.SetFloat("_Saturation", saturationAmount);
		saturateMaterial.SetFloat("_Hue", hueAmount);
	
		// Blit render with material
		Graphics.Blit(source, destination, saturateMaterial, 0);
	}
}
