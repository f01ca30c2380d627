/*
 * Sets the scene ambient light. At Start and on each highway change it picks the skybox, sky light
 * color and sky light intensity for the current highway.
 */
using UnityEngine;

public class EnvironmentManager : SingletonScript<EnvironmentManager>
{
	public Color ambientLightColor = Colorx.Hex("C2C2C2");

	public string[] ambientColors;
	public Color[] skyListColors;
	public float[] skyLightIntensity;
	public Material[] skyboxes;

	public Light skyLight;
	
	WeatherState weatherState;

	void OnEnable()
	{
		HighwayManager.highwayChangedEvent += highwayChangedEvent;
	}

	void OnDisable()
	{
		HighwayManager.highwayChangedEvent -= highwayChangedEvent;
	}
	
	void Awake()
	{
		RenderSettings.ambientLight = ambientLightColor;
	}
	
	void Start()
	{
		UpdateEnvironment();
	}

	void highwayChangedEvent(int highwayID)
	{
		UpdateEnvironment();
	}

	void UpdateEnvironment()
	{
		// Highway ids become array indices by subtracting 1000, e.g. highway 1002 uses entry 2;
		// skyboxes, skyListColors and skyLightIntensity must each be that long.
		int highwayIndex = SingletonScript<HighwayManager>.i.CurrentHighway - 1000;
		RenderSettings.skybox = skyboxes[highwayIndex];
		skyLight.color = skyListColors[highwayIndex];
		skyLight.intensity = skyLightIntensity[highwayIndex];
	}
	
	/// <summary>
	/// Loading a scene brings in that scene's render settings, so the ambient color is applied
	/// again here.
	/// </summary>
	void OnLevelWasLoaded()
	{
		// this is hax
		RenderSettings.ambientLight = ambientLightColor;
	}

	public bool IsDay()
	{
		return true;
	}
}
