/*
 * Pairs a level's saved unlock record with its configured entry, whose scene name is L plus the
 * id, so id 5 loads scene L5.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class LevelData
{
	[JsonProperty("id")]
	public int id;
}

[Serializable]
public class LevelViewData
{
	public int id;

	public string scene
	{
		get { return "L" + id; }
	}
}
