/*
 * Separates the saved unlock record, which holds only an id, from the configured skin entry with
 * its name, premium and hidden flags, purchase id and prefabs.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SkinData
{
	[JsonProperty("id")]
	public int id;
}

[Serializable]
public class SkinViewData
{
	public string name;

	public int id;

	public bool premium;

	public bool hidden;

	public string parchaseId;

	public GameObject prefab;

	public GameObject preview;
}
