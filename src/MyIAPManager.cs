using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: one product for each skin's purchase id. Paid purchases are kept in IAPData, in a file
/// of their own, and reported through PurchaseCompleted.
/// </summary>
public class MyIAPManager : ISSingleton<MyIAPManager>, IStoreListener
{
	const string dataPath = "iap.bin";

	public event Action<string> PurchaseCompleted = delegate { };

	private IStoreController storeController;

	private IAPData iapData;

	/// <summary>
	/// Runs when the instance is first asked for, so the store starts before any caller uses it.
	/// </summary>
	protected override void Init()
	{
		iapData = SaveUtils.Load(dataPath, new IAPData { purchases = new List<string>() });
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var skin in ISSingleton<GameManager>.Instance.skins)
			builder.AddProduct(skin.parchaseId, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Null until the store has started.
	/// </summary>
	public IStoreController GetStoreController()
	{
		return storeController;
	}

	public void BuyProduct(string productId)
	{
		storeController?.InitiatePurchase(productId);
	}

	public void RestorePurchasesFromIAPData()
	{
		foreach (var purchase in iapData.purchases)
			PurchaseCompleted(purchase);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Store failed to start: " + error);
	}

	/// <summary>
	/// The store calls this only for a paid purchase: it is kept before the listeners unlock the skin.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		var productId = e.purchasedProduct.definition.id;
		iapData.AddPurchase(productId);
		SaveUtils.Save(dataPath, iapData);
		PurchaseCompleted(productId);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase failed: " + reason);
	}
}
