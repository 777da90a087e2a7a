// The start: builds the level and plays it from touches on standard input, a line a frame, then on without touches
// until the lose or win screen or --seconds of game time. Prints a line each game second and each change of the
// menu state or of the ad order.
using System;
using System.Globalization;
using UnityEngine;

float seconds = 200;
string adConfig = null;
for (int i = 0; i + 1 < args.Length; i++)
	if (args[i] == "--seconds")
		seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
	else if (args[i] == "--ad-config")
		adConfig = args[i + 1];

var level = Level.Load(adConfig);
var state = MainMenuControl.Instance.State;
bool unityFirst = VideoPriority.run_unity_first;
int second = -1;
while (!level.Over && Time.time < seconds)
{
	level.Frame(Console.In.ReadLine() ?? "");
	if ((int)Time.time > second)
	{
		second = (int)Time.time;
		Console.WriteLine(level.Status());
	}
	if (MainMenuControl.Instance.State != state)
	{
		state = MainMenuControl.Instance.State;
		Console.WriteLine("state: " + state);
	}
	if (VideoPriority.run_unity_first != unityFirst)
	{
		unityFirst = VideoPriority.run_unity_first;
		Console.WriteLine("ad config: run_unity_first " + unityFirst);
	}
}
if (state == MainMenuState.LoseScreen)
	Console.WriteLine("lose screen: cause " + LoseScreenController.Instance.Cause);
else if (state == MainMenuState.WinScreen)
	Console.WriteLine("win screen: item " + (WinScreenController.Instance.Item ? WinScreenController.Instance.Item.name : "none"));
