/*
 * The start: does Unity's part for the first scene, EntryPoint. It creates the object "EntryPoint"
 * with its EntryPoint component, binds the keyboard axis the game's input settings would, then steps
 * frames for the number of seconds given on the command line (default 5), or until the game quits.
 */
using System.Globalization;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		EngineHost.BindAxis("Horizontal - keyboard", KeyCode.LeftArrow, KeyCode.RightArrow);
		new GameObject("EntryPoint").AddComponent<EntryPoint>();
		while (Time.time < seconds && !EngineHost.quitRequested) {
			EngineHost.Step();
		}
		return 0;
	}
}
