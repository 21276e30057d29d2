// The host: does Unity's part for the game's scripts (see README.md): makes the kept objects,
// loads the first scene and runs the player loop while it reads a script of taps.
using System;
using System.IO;

public static class Program
{
	/// <summary>
	/// Printed for --help, and after the message of any bad argument.
	/// </summary>
	public const string usage =
		"usage: dotnet run --project host -- [--build f1|dirt|boat] [--data DIR] [--dev] [SCENE] [SCRIPT]\n" +
		"  SCENE   the first scene (default splash, which goes on to main_menu)\n" +
		"  SCRIPT  a file of steps, one a line (default: none, just start):\n" +
		"            wait SECONDS      run frames at 1/60 s\n" +
		"            tap NAME          touch down and up on the active object NAME\n" +
		"            hold NAME SECONDS touch NAME and keep the finger down\n" +
		"            drag NAME DX DY [SECONDS]  touch NAME and move the finger by DX, DY pixels (default 0.5 s)\n" +
		"            key KEYCODE SECONDS  keep a key down\n" +
		"            screen            print every active text, in hierarchy order\n" +
		"            save              print the save file\n" +
		"  --build   the vehicle type of this build (default f1)\n" +
		"  --data    the folder of the save file and PlayerPrefs (default ./gamedata)\n" +
		"  --dev     add the developer tools to the track scenes (debug menu, FPS counter, handicap test, test car)";

	public static int Main(string[] _args)
	{
		string build = "f1";
		string data = Path.Combine(Directory.GetCurrentDirectory(), "gamedata");
		string scene = "splash";
		string script = null;
		bool dev = false;
		int free = 0;
		// --build and --data take the next argument only when one follows. Given last, they fall
		// through to the unknown-option branch and exit with 2. The first free argument is the
		// scene, and every later one replaces the script, so "a b c" runs scene a with script c.
		for (int i = 0; i < _args.Length; i++)
		{
			string arg = _args[i];
			if (arg == "--help" || arg == "-h")
			{
				Console.WriteLine(usage);
				return 0;
			}
			else if (arg == "--build" && i + 1 < _args.Length)
				build = _args[++i];
			else if (arg == "--data" && i + 1 < _args.Length)
				data = _args[++i];
			else if (arg == "--dev")
				dev = true;
			else if (arg.StartsWith("--"))
			{
				Console.Error.WriteLine("unknown option " + arg + "\n" + usage);
				return 2;
			}
			else if (free++ == 0)
				scene = arg;
			else
				script = arg;
		}
		// The build is checked after the loop, so it is the last --build given that is validated.
		if (build != "f1" && build != "dirt" && build != "boat")
		{
			Console.Error.WriteLine("--build takes f1, dirt or boat\n" + usage);
			return 2;
		}
		GameHost host = new GameHost(build, data);
		host.devTools = dev;
		host.Start(scene);
		// Without a script, Run gets no lines and only quits, after the one frame that Start ran.
		host.Run(script == null ? new string[0] : File.ReadAllLines(script));
		// The exit code is 0 for a finished run or for help, and 2 for bad arguments.
		return 0;
	}
}
