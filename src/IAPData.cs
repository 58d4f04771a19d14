/*
 * Keeps the list of completed purchase ids; AddPurchase adds an id only when it is not already
 * present.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class IAPData
{
	[JsonProperty("purchases")]
	public List<string> purchases;

	public void AddPurchase(string purchase)
	{
		if (!purchases.Contains(purchase))
			purchases.Add(purchase);
	}
}
