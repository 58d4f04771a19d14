/*
 * Skin shop dialog that follows a snapping scroll of skin tiles and offers select, buy and chest
 * actions for the tile in view. OnSnapChanged records the tile and its index in
 * GameManager.Instance.skins. UpdateUI then sets the name, premium panel, select button and buy
 * button from ownership and the current skin. Purchases go through MyIAPManager and come back in
 * PurchaseCompleted, while the chest spends coins on a random available skin. Each change is saved
 * and broadcast as OnUIUpdated, and showing the dialog snaps the scroll to the current skin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinsDialog : Dialog
{
    [SerializeField]
    private int chestPrice = 500;

    [SerializeField]
    private Text skinNameText;
    [SerializeField]
    private Text chestPriceText;
    [SerializeField]
    private Text buyButtonText;

    [SerializeField]
    private GameObject premiumPanel;
    [SerializeField]
    private GameObject selectButton;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject chestGroup;


    [SerializeField]
    private SnapScrollRect snapScrollRect;

    private FloatingPanel floatingPanel;

    private GameObject objectLast;

    private ChestDialog chestDialog;

    [SerializeField]
    private int lastId;

    private void Awake()
    {
        Messenger.RegisterAll(this);

        OnShow += OnDialogShow;

        chestDialog = DialogSystem.Instance.GetDialog<ChestDialog>();

        RemoteSettings.Updated += HandleRemoteUpdate;
        HandleRemoteUpdate();

        MyIAPManager.Instance.PurchaseCompleted += PurchaseCompleted;
    }

    void PurchaseCompleted(string purchaseId)
    {
        // Purchase ids that match no skin are ignored.
        var skinData = GameManager.Instance.FindSkinViewDataByPurchaseId(purchaseId);
        if (skinData == null)
        {
            return;
        }

        // The bought skin becomes both owned and current, and it is saved before the broadcasts.
        GameManager.Instance.data.main.skinId = skinData.id;
        GameManager.Instance.OpenSkin(skinData.id);
        GameManager.Instance.Save();

        Messenger.Invoke(Events.OnUIUpdated);

        Messenger.Invoke(Events.OnPlayerSkinSelected);
      
    }

    void HandleRemoteUpdate()
    {
        // GetInt falls back to the current price when the key is absent, so the serialized 500
        // holds until a remote value arrives.
        chestPrice = RemoteSettings.GetInt("ChestPrice", chestPrice);
        chestPriceText.text = "" + chestPrice;
    }

    public void OnSnapChanged(int index, GameObject obj)
    {
        // lastId is the snapped skin's index in GameManager.Instance.skins, which the Select and Buy
        // handlers use; the snap index skips the hidden skins that the filler left out.
        lastId = GameManager.Instance.skins.IndexOf(obj.GetComponent<SkinPreview>().skinViewData);
        objectLast = obj;
        UpdateUI(objectLast.GetComponent<SkinPreview>());
    }

    private void OnDialogShow()
    {
        // The coroutine is started by name, so renaming SetElement breaks this call.
        StartCoroutine("SetElement");
    }

    private IEnumerator SetElement()
    {
        // Two end-of-frame waits let SnapScrollRect's Update refresh the positions and element
        // count that SetElement indexes.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // A skin with no tile gives -1, which SetElement clamps to the first element.
        snapScrollRect.SetElement(SkinIdToIndex(GameManager.Data.main.skinId));
    }

    /// <summary>
    /// For example, with skins A, hidden unowned B and C, skin C maps to 1, and an id that is not
    /// found gives -1.
    /// </summary>
    private int SkinIdToIndex(int skinId)
    {
        int i = 0;
        foreach (var skin in GameManager.Instance.skins)
        {
            if (skin.id == skinId)
            {
                return i;
            }
            // Hidden skins that are not owned have no tile, as SkinFiller skips them.
            if (!skin.hidden || GameManager.Data.FindSkinDataById(skin.id) != null)
            {
                ++i;
            }
        }
        return -1;
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    private void OnUIUpdated()
    {
        // Relies on objectLast, which only OnSnapChanged sets.
        UpdateUI(objectLast.GetComponent<SkinPreview>());
    }

    private void UpdateUI(SkinPreview skinPreview)
    {
        // Shown only when GetAvalibleSkins returns an array.
        chestGroup.SetActive(GameManager.Instance.GetAvalibleSkins() != null);

        skinNameText.text = skinPreview.skinViewData.name;

        premiumPanel.SetActive(skinPreview.skinViewData.premium);
        if (GameManager.Data.FindSkinDataById(skinPreview.skinViewData.id) != null)
        {
            if (skinPreview.skinViewData.id == GameManager.Instance.data.main.skinId)
            {
                selectButton.SetActive(false);
            }
            else
            {
                selectButton.SetActive(true);
            }
            buyButton.SetActive(false);
        }
        else
        {
            selectButton.SetActive(false);
            if (MyIAPManager.Instance.GetStoreController() != null)
            {
                buyButton.SetActive(true);
                // The price is the localized string of the store product whose id is the skin's
                // parchaseId.
                buyButtonText.text = MyIAPManager.Instance.GetStoreController().products.WithID(skinPreview.skinViewData.parchaseId).metadata.localizedPriceString;
            }
        }
    }

    public void OnSelectClicked()
    {
        var skinViewData = GameManager.Instance.skins[lastId];
        GameManager.Instance.data.main.skinId = skinViewData.id;
        GameManager.Instance.Save();

        // Because the skin is now current, this refresh hides the select button.
        UpdateUI(objectLast.GetComponent<SkinPreview>());

        Messenger.Invoke(Events.OnPlayerSkinSelected);

        MyAnalytics.CustomEvent(MyAnalytics.MainSkinSelected, new Dictionary<string, object> { { "skin_id", skinViewData.id } });
    }

    public void OnBuySkinClicked()
    {
        var skinViewData = GameManager.Instance.skins[lastId];

        // This only starts the purchase; unlocking happens in PurchaseCompleted.
        MyIAPManager.Instance.BuyProduct(skinViewData.parchaseId);
    }

    public void OnBuyChestClicked()
    {
        // When TryBuy returns false, nothing happens.
        if (GameManager.Data.TryBuy(chestPrice))
        {
            SkinViewData[] avalibleSkins = GameManager.Instance.GetAvalibleSkins();
            // Integer Random.Range excludes its maximum, so it picks an index from 0 to Length -
            // 1.
            SkinViewData random = avalibleSkins[UnityEngine.Random.Range(0, avalibleSkins.Length)];
            GameManager.Instance.OpenSkin(random.id);
            GameManager.Instance.Save();

            Hide();
            chestDialog.Show();
            Messenger.Invoke(Events.OnUIUpdated);

            UpdateUI(objectLast.GetComponent<SkinPreview>());
        }
    }
}
