/*
 * Starts the boot scenes and lets timed waits or a touch carry them forward, reading the order of
 * loaded scenes from the runtime log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The boot: Warning shows the rider's ragdoll, then Intro and its bubble, then Title; a tap skips.</summary>
	public class BootTests : GameTest
	{
		/// <summary>
		/// After its 8-character prefix, each "[scene] " line gives a loaded scene's name, in load
		/// order.
		/// </summary>
		static string[] Scenes() { return Runtime.Log.Where(l => l.StartsWith("[scene] ")).Select(l => l.Substring(8)).ToArray(); }

		[Fact]
		public void WaitingGoesFromTheRagdollThroughTheIntroBubbleToTitle()
		{
			Start("Warning");
			driver.Wait(1f);
			Ragdoll ragdoll = Object.FindObjectOfType<Ragdoll>();
			Assert.Equal("Outfit 1000-1", ragdoll.bodyRenderer.material.mainTexture.name);
			Assert.True(ragdoll.rootRigidbody == null && !ragdoll.GetComponentInChildren<RagdollBody>().enabled);
			// At 8.5 s Warning still shows, and a second later Intro has loaded, so the switch
			// falls between the two.
			driver.Wait(7.5f);
			Assert.Equal("Warning", Runtime.LoadedScene);
			driver.Wait(1f);
			Assert.Equal("Intro", Runtime.LoadedScene);
			Assert.False(IntroBubbleUI.i.bubbleRenderer.enabled);
			driver.Wait(4.5f);
			Assert.True(IntroBubbleUI.i.bubbleRenderer.enabled);
			driver.Wait(4f);
			Assert.Equal(new[] { "Warning", "Intro", "Title" }, Scenes());
		}

		[Fact]
		public void ATapDuringWarningLoadsTitleAtOnce()
		{
			Start("Warning");
			driver.Wait(1f);
			// The same point GameTest's TapScreen touches.
			driver.Touch(640, 360);
			driver.Frame();
			Assert.Equal(new[] { "Warning", "Title" }, Scenes());
		}

		[Fact]
		public void WhatsNewHoldsSixSecondsThenFadesIntoIntro()
		{
			Start("WhatsNew");
			driver.Wait(6.5f);
			Assert.Equal("WhatsNew", Runtime.LoadedScene);
			driver.Wait(1f);
			Assert.Equal(new[] { "WhatsNew", "Intro" }, Scenes());
		}
	}
}
