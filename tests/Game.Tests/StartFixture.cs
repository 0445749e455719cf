using System;
using System.IO;

// Starts the game as the host does (the start scene, one frame); Type runs a typed command and returns
// what it printed (its output and the Debug lines of that command), Screen the `show` output.
public abstract class StartTest : EngineTest
{
	protected StartTest()
	{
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
