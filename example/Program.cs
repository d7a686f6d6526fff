// The program's start: does the Unity player's part (GameHost) and reads commands, one a line, from
// standard input. --device runs it as a release build on a phone; --data DIR (or GAME_DATA_PATH)
// puts the saved data in DIR.
using System;

int data = Array.IndexOf(args, "--data");
string dataPath = data >= 0 && data + 1 < args.Length ? args[data + 1] : Environment.GetEnvironmentVariable("GAME_DATA_PATH");
var host = new GameHost(dataPath, Array.IndexOf(args, "--device") >= 0, Console.WriteLine);
host.Frames(0.5f);
Console.WriteLine(host.Status());

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
	if (line.Trim().Length > 0)
		Console.WriteLine(host.Do(line));
Console.WriteLine(host.Do("quit"));
