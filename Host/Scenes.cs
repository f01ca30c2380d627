// The game's Unity scenes, built in code: each holds the named objects, tags, layers, components and
// inspector values that its scripts find or are handed, with blank placeholders for art and sound.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The scene table, in build order: Warning is the game's first scene.</summary>
		public static void Register()
		{
			Runtime.RegisterScene("Warning", Warning);
			Runtime.RegisterScene("WhatsNew", WhatsNew);
			Runtime.RegisterScene("Intro", Intro);
			Runtime.RegisterScene("Title", BuildTitle);
			Runtime.RegisterScene("Game", Game);
			Runtime.RegisterScene("Workshop", Workshop);
		}
	}
}
