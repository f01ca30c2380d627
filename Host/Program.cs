// The start: loads SCENE ("Warning" when none is given) and runs the input script from the file
// SCRIPT or from standard input, one command a line, printing the game's log as it goes.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = args.Length > 0 ? args[0] : "Warning";
			TextReader script = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
			var driver = new Driver();
			driver.Start(scene);
			string line;
			while (!driver.Quit && (line = script.ReadLine()) != null)
			{
				try { driver.Run(line); }
				catch (Exception e) { Console.WriteLine("host: " + e.Message); }
			}
			driver.Stop();
			return 0;
		}
	}
}
