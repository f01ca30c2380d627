using UnityEngine;
using System.Collections.Generic;

public class QualityManager : MonoBehaviour {
	public bool debugDisableAutoSetting;
	
	private int mobileMaxQuality = 2;
	
	void Awake() {
		Debugx.Log("" + SystemInfo.graphicsShaderLevel);
		Debugx.Log("" + SystemInfo.graphicsDeviceName);

		// These graphics cards still perform poorly even high shader and high memorysize:
		// also, these cards have ram that is shared with CPU
		List<string> blackListHighQuality = new List<string>(new string[] {"Adreno (TM) 330"});
		List<string> blackListLowerQuality = new List<string>(new string[] {"Adreno (TM) 320", "Adreno (TM) 405"});

		// Capable devices need shader level 30, 1800 MB of system memory, and a GPU not on the
		// lower list. Any other device is left at the project's default level unless it has 512 MB
		// or less.
		if (SystemInfo.graphicsShaderLevel >= 30 && SystemInfo.systemMemorySize >= 1800 && !blackListLowerQuality.Contains(SystemInfo.graphicsDeviceName))
		{
			if (blackListHighQuality.Contains(SystemInfo.graphicsDeviceName))
			{
				// Medium quality
				QualitySettings.SetQualityLevel(2);
			}
			else if (SystemInfo.processorCount >= 4)
			{
				// High quality
				QualitySettings.SetQualityLevel(2);
			}
		}
		else if (SystemInfo.systemMemorySize <= 512)
		{
			// Low quality
			QualitySettings.SetQualityLevel(0);
		}

		RenderSettings.fog = false; // Don't need fog anywhere in game
		// Fewer solver iterations on the two lowest levels, trading physics accuracy for speed.
		if (QualitySettings.GetQualityLevel() == 0 || QualitySettings.GetQualityLevel() == 1)
		{
			Physics.solverIterationCount = 4; // Compromise because quality is crap
		}

		Debug.Log ("Using quality level: " + QualitySettings.GetQualityLevel());
	}

	/// <summary>
	/// Fog is turned off again after each load, since it comes back from the settings of each
	/// loaded scene.
	/// </summary>
	void OnLevelWasLoaded()
	{
		RenderSettings.fog = false; // Don't need fog anywhere in game
	}
	
	// I should possible make this the general direction to go here,
	// where I combine checkups on GPU speed with resolution since the two factors are
	// related if we want to keep GPU usage at 60% of max capacity.
	int SuggestedQualityLevel()
	{
		int shaderLevel = SystemInfo.graphicsShaderLevel;
		int fillRate;
		int videoMemory = SystemInfo.graphicsMemorySize;
		int cpuCoreCount = SystemInfo.processorCount;
		
		// graphicsShaderLevel? Try to retrieve actual fillrate somehow?
		if (SystemInfo.graphicsPixelFillrate < 0) {
			if (shaderLevel < 10) {
				fillRate = 1000;
			} else if (shaderLevel < 20) {
				fillRate = 1300;
			} else if (shaderLevel < 30) {
				fillRate = 2000;
			} else {
				// We don't know?
				fillRate = 3000;
			}
			
			// Increase a bit for each processor and memory setting.
			if (cpuCoreCount >= 6) {
				fillRate *= 3;
			} else if (cpuCoreCount >= 3) {
				fillRate *= 2;
			}
			if (videoMemory >= 512) {
				fillRate *= 2;
			} else if (videoMemory <= 128) {
				fillRate /= 2;
			}
		} else {
			fillRate = SystemInfo.graphicsPixelFillrate;
		}
		
		// Multiply screen resolution by a few additional pixels for
		// various tasks that need to happen every frame.
		int w = Screen.width;
		int h = Screen.height;
		// For example, 1136x640 gives (727040+120000)*0.00003, about 25.4.
		float desiredFillrate = (w * h + 120000f) * 0.00003f;
		
		// Compare fillrate number to our common fillrate breakpoints (crude benchmarks)
		float[] fillrates = new float[] {
			5, // iPhone 3GS
			30, // iPad 1,2, iPhone 4,4s
			80, // iPad 3
			130, // iPad 4, Mali 450
			200, // iPad Mini 2
			320  // iPhone 5, iPad Air
		};
		int i = 0;
		// Returns 0 to 5: the count of breakpoints, from the second one on, that the fill rate
		// beats. The bound of 5 keeps i+1 inside the six-entry table.
		for (; i < 5 && fillRate > desiredFillrate * fillrates[i+1]; i++) {}
		
		return i;  
	}	
}
