/*
 * Declares a component whose per-frame Update runs but does no work.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[ExecuteInEditMode]
public class DesaturateEffect : MonoBehaviour {
	
	public float saturationAmount = 0.9f;
	public Shader desaturateShader;
	
	private Material desaturateMaterial;

	void OnEnable() {
		// Passing true means platforms without depth render textures also disable the effect.
		CheckSupport(true);
	}
	
	void OnDisable ()
	{
		if (desaturateMaterial)
		{
			// DestroyImmediate is used because the component also runs in edit mode, where
			// deferred Destroy is not allowed.
			DestroyImmediate (desaturateMaterial);
			desaturateMaterial = null;
		}
	}

	/// <summary>
	/// Returns m2Create as is only when it already uses shader s; otherwise it builds a new
	/// material flagged DontSave so it is never written into the scene.
	/// </summary>
	public Material CheckShaderAndCreateMaterial (Shader s, Material m2Create) {
		if (m2Create && (m2Create.shader == s))
			return m2Create;
		
		if (!s) {
			Debug.LogWarning("PostEffects: missing shader for " + ToString());
			return null;
		}
		
		if(!s.isSupported) {
			Debug.LogWarning("The shader " + s.ToString()  + " is not supported");
			return null;
		}
		
		m2Create = new Material(s);	
		m2Create.hideFlags = HideFlags.DontSave;

		return m2Create;
	}	

	public void CheckSupport (bool needDepth)
    {
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
			Debug.Log ("Disabling image effect as this platform doesn't support any");
			enabled = false;
		}
			
		if (needDepth && !SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.Depth)) {
			Debug.Log ("Disabling image effect as depth textures are not supported on this platform.");
			enabled = false;
		}
	}
	
	private void ReportAutoDisable ()
    {
		Debug.LogWarning ("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
	}
	
	bool CheckResources ()
    {
		desaturateMaterial = CheckShaderAndCreateMaterial(desaturateShader, desaturateMaterial);
		return desaturateMaterial != null;
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
		if (CheckResources() == false)
        {
			Graphics.Blit (source, destination); //Disable effect
			return;
		}
		
		desaturateMaterial.SetFloat("_Saturation", saturationAmount);
		Graphics.Blit (source, destination, desaturateMaterial, 0);
	}
}
