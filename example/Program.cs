/*
 * Reads one command per line, turns it into button calls or the press, drag and release messages
 * that Scene sends to the board, and prints the 4 by 4 grid, the label and the menu state after
 * each one. Swipe commands press, drag and release, and every command except drag and wait then
 * runs two seconds of frames so that coroutines finish before printing.
 */
using System;
using UnityEngine;

// The host's part of the player: builds the scene, runs the frame loop, turns typed commands into
// the events NGUI would send, and prints what the screen would show.
public static class Program
{
	const string Commands = "commands: play, guide, left, right, up, down, drag DX DY, release, wait S, tap, quit";

	public static void Main()
	{
		Scene scene = Scene.Build();
		// This first frame calls Start on each active script, which sets static instances such as
		// UIRootManager.instance that the commands rely on.
		EngineHost.Frame(1 / 60f);
		Console.WriteLine(Commands);
		string line;
		while((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : "";
			// A missing argument counts as 0, so a bare "drag" presses and sends OnDrag samples
			// without moving.
			float a = words.Length > 1 ? float.Parse(words[1]) : 0;
			float b = words.Length > 2 ? float.Parse(words[2]) : 0;
			switch(command)
			{
			case "play": scene.root.startGame(); break;
			case "guide": scene.root.startGuide(); break;
			case "left": scene.Drag(-150, 0); scene.Release(); break;
			case "right": scene.Drag(150, 0); scene.Release(); break;
			case "up": scene.Drag(0, 150); scene.Release(); break;
			case "down": scene.Drag(0, -150); scene.Release(); break;
			case "drag": scene.Drag(a, b); break;
			case "release": scene.Release(); break;
			case "wait": EngineHost.Run(a); break;
			case "tap": scene.Tap(); break;
			default: Console.WriteLine(Commands); continue;
			}
			// After drag the finger is still down, so no time passes before printing, and wait has
			// already run its own frames.
			if(command != "drag" && command != "wait")
			{
				EngineHost.Run(2);
			}
			// Only after a drag are the card transforms and the flash count printed, which shows
			// the preview in mid-gesture.
			Print(scene, command == "drag");
		}
	}

	static void Print(Scene scene, bool details)
	{
		if(details)
		{
			foreach(GameCard card in scene.Cards())
			{
				Console.WriteLine("{0} at ({1},{2}) position {3} scale {4}", Scene.Name(card), card.row, card.col, card.transform.localPosition, card.transform.localScale);
			}
			Console.WriteLine("flashes: " + scene.Flashes());
		}
		for(int row = 0; row < 4; row++)
		{
			string text = "";
			for(int col = 0; col < 4; col++)
			{
				text += scene.Cell(row, col).PadRight(5);
			}
			Console.WriteLine(text.TrimEnd());
		}
		Console.WriteLine("label: " + scene.map.outPutLabel.text);
		Console.WriteLine("menu: " + (NGUITools.GetActive(scene.root.menu) ? "shown" : "hidden"));
	}
}
