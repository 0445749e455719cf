using System;
using System.IO;
using UnityEngine;

// Starts the game as the host does (the start scene, one frame); Type runs a typed command and returns
// what it printed (its output and the Debug lines of that command), Screen the `show` output.
public abstract class StartTest : EngineTest
{
	protected StartTest()
	{
		// EngineTest's reset of the statics puts back the first test's data path: each start gets its own
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
		HostProgram.Start();
	}

	protected string Type(string command)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { HostProgram.Command(command, output); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	protected string Screen()
	{
		return Type("show");
	}
}
