/*
 * Reacts to each completed purchase by matching its id to a skin, ignoring case, then selecting
 * that skin, unlocking it and saving; ids that match no skin are ignored.
 */
using UnityEngine;

public class IAPListener : MonoBehaviour
{
	void Awake()
	{
		ISSingleton<MyIAPManager>.Instance.PurchaseCompleted += PurchaseCompleted;
	}

	void PurchaseCompleted(string purchaseId)
	{
		var skinData = ISSingleton<GameManager>.Instance.FindSkinViewDataByPurchaseId(purchaseId);
		if (skinData == null)
			return;

		ISSingleton<GameManager>.Instance.data.main.skinId = skinData.id;
		ISSingleton<GameManager>.Instance.OpenSkin(skinData.id);
		ISSingleton<GameManager>.Instance.Save();
	}
}
