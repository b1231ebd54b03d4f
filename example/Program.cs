using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game at its Title scene: key=value arguments are what the device has saved, the other
/// arguments are the objects a finger taps in turn. Prints what the game did.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		foreach (var pair in args.Where(a => a.Contains('=')).Select(a => a.Split('=', 2)))
		{
			if (int.TryParse(pair[1], out var number)) PlayerPrefs.SetInt(pair[0], number);
			else PlayerPrefs.SetString(pair[0], pair[1]);
		}
		Player.echo = true;
		var title = TitleScene.Build();
		Player.Run(1f);
		foreach (var name in args.Where(a => !a.Contains('=')))
		{
			Console.WriteLine("> tap " + name);
			Player.Tap(name);
			Player.Frames(5);
			Console.WriteLine("  label: " + (title.UIFrame.activeSelf ? title.TextLabel.text : "(hidden)"));
			Console.WriteLine("  picture: " + (title.Screen.activeSelf ? title.Picture.GetCurrentSpriteDef().name : "(hidden)")
				+ ", gallery: " + (title.Collection.activeSelf ? "open" : "closed"));
			if (title.Screen.activeSelf)
				Console.WriteLine("  page buttons: " + string.Join(", ", title.Btn.Where(b => b.renderer.enabled).Select(b => b.name)));
		}
		Console.WriteLine("level: " + Application.loadedLevelName);
	}
}
