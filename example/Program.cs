using System;
using System.Globalization;
using UnityEngine;

// Loads the bot match and runs it for the given game seconds (10 if none), holding the Rotate stick
// toward the bot, and prints once a game second the clock, the player's ammo and the bot's health.
public static class Program
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		EngineHost.Reset();
		var scene = BotMatch.Load();
		scene.Rotate.axisY.axisValue = 1f;
		for (int s = 1; s <= seconds; s++)
		{
			EngineHost.Run(1f);
			Console.WriteLine("{0,3} s   clock {1}:{2}   ammo {3}{4}   bot health {5}", s, scene.Minutes.text, scene.Seconds.text,
				scene.Manager.bulletLeftText.text, scene.Manager.maxBulletText.text, scene.Bot.GetComponent<PlayerHealth2>().currentHealth);
		}
	}
}
