using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the first scene and reads commands, one a line, from the file named on the
/// command line or from standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Engine.Reset();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Commands commands = new Commands(Console.Out);
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (!commands.Execute(line)) return 1;
		}
		return Engine.Errors.Count == 0 ? 0 : 1;
	}
}
