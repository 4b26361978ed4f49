using System.IO;
using UnityEngine;

/// <summary>
/// The start: boots the game (a fixed random seed unless --seed N gives one; --playtest, --stress
/// and --editor LEVEL start the tools) and reads commands, one a line, from the file named on the
/// command line or from standard input. The exit code is 1 after an unknown command, a missing
/// object or a value that fails (its error printed), or when the game threw an exception.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int seed = 0, editLevel = 0;
		bool playtest = false, stress = false;
		string file = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
			else if (args[i] == "--editor" && i + 1 < args.Length) editLevel = int.Parse(args[++i]);
			else if (args[i] == "--playtest") playtest = true;
			else if (args[i] == "--stress") stress = true;
			else file = args[i];
		}
		Game.Boot(seed, playtest, stress, editLevel);
		TextReader input = file != null ? new StreamReader(file) : System.Console.In;
		Commands commands = new Commands(System.Console.Out);
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			try
			{
				if (!commands.Execute(line)) return 1;
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine(e.GetType().Name + ": " + e.Message);
				return 1;
			}
		}
		return Engine.Errors.Count == 0 ? 0 : 1;
	}
}
