// TEMPORARY compile shims for issue 5; the issue replaces them with the real classes.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class ChestDialog : Dialog { }
public class MyIAPManager : ISSingleton<MyIAPManager> { public event Action<string> PurchaseCompleted = delegate { }; public IStoreController GetStoreController() => null; public void BuyProduct(string id) { } public void RestorePurchasesFromIAPData() { } }
