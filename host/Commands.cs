using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's commands: run SECONDS advances game time, prefs prints the saved PlayerPrefs.
/// </summary>
public class Commands
{
	readonly TextWriter m_Out;

	public Commands(TextWriter output)
	{
		m_Out = output;
	}

	/// <summary>Runs one command line; false when the line is not a known command.</summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		switch (words[0])
		{
			case "run":
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				return true;
			case "prefs":
				foreach (var kv in Engine.Prefs) m_Out.WriteLine(kv.Key + " = " + kv.Value);
				return true;
		}
		m_Out.WriteLine("Unknown command: " + line);
		return false;
	}
}
