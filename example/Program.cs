// The engine's frames for the example: 60 a second of game time, driven by commands typed one a
// line (see README), with what the game and the stand-ins log printed as it comes.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {

	public static void Main () {
		Scene.Load ();
		Engine.Frame ();
		string line;
		while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
			string[] words = line.Trim ().Split (' ', 2);
			string arg = words.Length > 1 ? words[1].Trim () : "";
			string[] xy = arg.Split (' ');
			switch (words[0]) {
			case "click":
				if (!Scene.Click (arg)) {
					Console.WriteLine ("no active, enabled button " + arg);
				}
				Engine.Frame ();
				break;
			case "tap":
				Engine.Tap (float.Parse (xy[0], CultureInfo.InvariantCulture), float.Parse (xy[xy.Length - 1], CultureInfo.InvariantCulture));
				Engine.Frame ();
				break;
			case "back":
				Engine.Press (KeyCode.Escape);
				Engine.Frame ();
				// Released on the next frame.
				Engine.Frame ();
				break;
			case "wait":
				Engine.Run (float.Parse (arg, CultureInfo.InvariantCulture));
				break;
			case "show":
				Console.WriteLine (Scene.Show ());
				break;
			case "":
				break;
			default:
				Console.WriteLine ("commands: click NAME, tap X Y, back, wait SECONDS, show, quit");
				break;
			}
		}
		Engine.Quit ();
	}
}
