// The start: creates what the start scene holds, loads SceneLoader, which loads Home, runs a few
// simulated seconds and prints what the Home screen shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-example");
		Directory.CreateDirectory(Application.persistentDataPath);
		Engine.Reset();
		Scenes.AddMenus();
		Scenes.Start();
		SceneManager.LoadScene(Constants.Scenes.sceneLoader);
		Engine.Advance(3);

		Console.WriteLine("Save folder: " + Application.persistentDataPath);
		Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
		Console.WriteLine("Coins: " + GameObject.Find("Coins").GetComponent<Text>().text);
		foreach (var item in Object.FindObjectsOfType<LevelItem>())
		{
			var index = item.transform.Find("Index").GetComponent<Text>();
			Console.WriteLine("Level " + item.levelViewData.id + ": " + (item.isEnable ? "open, shows " + index.text : "locked"));
		}
		var toast = Object.FindObjectOfType<Toast>();
		Console.WriteLine("Toast: " + (toast != null ? toast.toastText.text : "none"));
	}
}
