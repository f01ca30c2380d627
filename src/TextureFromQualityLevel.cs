using UnityEngine;

[System.Serializable]
public class QualitySetting{
	public int minimumLevel;
	public string textureName;
}

public class TextureFromQualityLevel : MonoBehaviour {
	public QualitySetting[] settings;
	public Renderer rend;	
	
	void Awake(){
		QualitySetting usedSetting = null;
		
		// Every entry whose minimumLevel is at or below the current quality level matches, and the
		// last match in the array wins.
		for( int i = 0; i < settings.Length; i++ ){
			if( QualitySettings.GetQualityLevel() >= settings[i].minimumLevel ){
				usedSetting = settings[i];
			}	
		}
			
		if (usedSetting != null){		
			rend.material.mainTexture = Resources.Load(usedSetting.textureName) as Texture2D;
		}
		
		// Runs once; the component removes itself after applying the texture.
		Destroy(this);
	}
	
}
