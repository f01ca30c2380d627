// The boot scenes: Warning (the selected rider's ragdoll, then Intro, or Title on a tap), WhatsNew (a
// splash that goes on to Intro) and Intro (a bike drifting and a speech bubble, then Title).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Warning()
		{
			Common.MainCamera(new Vector3(0f, 1f, -5f));
			Common.Managers();
			Common.CharacterManager(null);
			Common.VOManager(null);
			Common.RagdollManager(null);
			GameObject spawn = Build.Obj("Ragdoll Spawn", null, new Vector3(0f, 0f, 0f));
			Build.Add<WarningManager>(Build.Obj("WarningManager"), w => w.ragdollSpawnTransform = spawn.transform);
		}

		static void WhatsNew()
		{
			Common.MainCamera(new Vector3(0f, 0f, -10f), true);
			Common.Managers();
			Build.Tex("Whats New Background-High", "Textures/Whats New Background-High");
			Build.Tex("Whats New Background-Low", "Textures/Whats New Background-Low");
			GameObject background = Build.Obj("Background");
			Build.Renderer(background);
			Build.Add<WhatsNewManager>(Build.Obj("WhatsNewManager"), w => { w.background = background; w.introCrumb = Common.Crumb("Whats New"); });
		}

		static void Intro()
		{
			Common.MainCamera(new Vector3(0f, 0f, -10f));
			Common.Managers();
			GameObject bike = Build.Obj("Motorcycle", null, new Vector3(4f, 1f, 0f));
			Build.Renderer(bike);
			GameObject bubble = Build.Obj("Bubble", null, new Vector3(-2f, 2f, 0f));
			MeshRenderer bubbleRenderer = Build.Renderer(bubble);
			bubbleRenderer.enabled = false;
			Build.Add<IntroBubbleUI>(bubble, b => b.bubbleRenderer = bubbleRenderer);
			Build.Add<IntroManager>(Build.Obj("IntroManager"), m => { m.motorcycleTransform = bike.transform; m.introCrumb = Common.Crumb("Intro Voice", 2f); });
		}
	}
}
