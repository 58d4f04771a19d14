// Skins and store, rewarded coins, cloud saves.
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests the skins dialog, paid and restored skin purchases, the coin chest, rewarded ads and cloud
/// save and load. Each test first resets the world, so every test starts from an empty save folder.
/// </summary>
public class StoreTests
{
	/// <summary>The store and its listener, the chest dialog, the skins dialog with its previews; a third, free skin, and first a hidden one that gets no tile.</summary>
	static SkinsDialog Skins()
	{
		// Skin 3 is appended last, and skin 4 is then inserted at index 0 and hidden. Because the
		// hidden skin gets no tile, the tiles read Runner, Ninja, Ghost at indices 0 to 2 below.
		GameManager.Instance.skins.Add(Scenes.Skin(3, "Ghost", "skin_ghost"));
		GameManager.Instance.skins.Insert(0, Scenes.Skin(4, "Shadow", "skin_shadow"));
		GameManager.Instance.skins[0].hidden = true;
		new GameObject("Store").AddComponent<MyIAPManager>();
		new GameObject("IAPListener").AddComponent<IAPListener>();
		var chest = Menus.Dialog<ChestDialog>();
		Engine.Set(chest, "skinNameText", Scenes.Ui<Text>("Name", chest.transform));
		var dialog = Menus.Dialog<SkinsDialog>();
		// Names ending in "Text" get a Text, and the rest get inactive GameObjects. That is why
		// Showing reads activeSelf to tell whether a panel or button is up.
		foreach (var field in new[] { "skinNameText", "chestPriceText", "buyButtonText", "premiumPanel", "selectButton", "buyButton", "chestGroup" })
			Engine.Set(dialog, field, field.EndsWith("Text") ? Scenes.Ui<Text>(field, dialog.transform) : Scenes.Inactive(field, dialog.transform));
		// View and Content are built inactive, so the ScrollRect content and the SkinFiller field
		// are wired before the objects are activated below.
		var view = Scenes.Inactive("View", dialog.transform, typeof(RectTransform), typeof(ScrollRect));
		var content = Scenes.Inactive("Content", view.transform, typeof(RectTransform));
		view.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
		Engine.Set(content.AddComponent<SkinFiller>(), "content", content.transform);
		var snap = view.AddComponent<SnapScrollRect>();
		snap.OnSnapChanged.AddListener(dialog.OnSnapChanged);
		// The curve scales a tile from 0.5 to 1, so the tile under the snap point reaches scale 1.
		view.AddComponent<ScaleScrollRect>().ScaleCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 1));
		Engine.Set(dialog, "snapScrollRect", snap);
		content.SetActive(true);
		view.SetActive(true);
		dialog.Show();
		// The layout group's part: the previews side by side.
		for (var i = 0; i < content.transform.childCount; i++)
			content.transform.GetChild(i).localPosition = new Vector3(100 * i, 0, 0);
		// Gives the scroll and scale time to settle before the test reads the tiles.
		Engine.Advance(0.2f);
		return dialog;
	}

	static string Shown(SkinsDialog dialog, string text) => Menus.Get<Text>(dialog, text).text;
	static bool Showing(SkinsDialog dialog, string part) => Menus.Get<GameObject>(dialog, part).activeSelf;
	static void Snap(SkinsDialog dialog, int index)
	{
		// The frame after SetElement lets OnSnapChanged reach the dialog, which then updates its
		// texts and buttons.
		Menus.Get<SnapScrollRect>(dialog, "snapScrollRect").SetElement(index);
		Engine.Frame();
	}

	[Fact]
	public void SelectedSkinIsSavedAndSwapsThePlayer()
	{
		World.Start();
		// Skin 3 is owned before the dialog opens, so the select button appears for Ghost.
		GameManager.Data.main.skins.Add(new SkinData { id = 3 });
		new GameObject("Camera").AddComponent<CameraFollow>();
		// The respawner is built inactive so its respawn point is set before it activates and
		// spawns the player.
		var respawner = Scenes.Inactive("Respawner").AddComponent<Respawner>();
		respawner.respawn = new GameObject("Respawn").transform;
		respawner.gameObject.SetActive(true);
		var dialog = Skins();
		Assert.Equal("Runner", Shown(dialog, "skinNameText"));
		// Runner is the current skin, so it offers no select button.
		Assert.False(Showing(dialog, "selectButton"));

		Snap(dialog, 2);
		Assert.Equal("Ghost", Shown(dialog, "skinNameText"));
		Assert.Equal(1f, Menus.Get<SnapScrollRect>(dialog, "snapScrollRect").transform.GetChild(0).GetChild(2).localScale.x);
		Assert.True(Showing(dialog, "selectButton"));
		dialog.OnSelectClicked();
		Engine.Frame();
		// Menus.Saved reads the save back, so this checks the choice was persisted and not just
		// held in memory.
		Assert.Equal(3, Menus.Saved().main.skinId);
		// The existing player is swapped for one clone of the Ghost prefab.
		Assert.Equal("Ghost(Clone)", GameObject.FindGameObjectsWithTag("Player").Single().name);

		// With no player, as after a death, the skin waits for the next respawn.
		Object.Destroy(GameObject.FindGameObjectsWithTag("Player").Single());
		Engine.Frame();
		Snap(dialog, 0);
		dialog.OnSelectClicked();
		Engine.Frame();
		// Selecting with no player alive spawns nobody.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
	}

	[Fact]
	public void OnlyAPaidPurchaseUnlocksTheSkinAndItIsRestoredFromIAPData()
	{
		World.Start();
		var dialog = Skins();
		// Released between tiles, the scroll eases to the nearest one.
		var snap = Menus.Get<SnapScrollRect>(dialog, "snapScrollRect");
		var content = snap.GetComponent<ScrollRect>().content;
		// An offset of 60 is 40 from the tile at 100 and 60 from the tile at 0, so the scroll
		// should settle on 100, the Ninja tile.
		content.anchoredPosition = new Vector2(60, 0);
		snap.OnEndDrag(null);
		Engine.Advance(20);
		Assert.Equal(new Vector2(100, 0), content.anchoredPosition);
		Assert.Equal("Ninja", Shown(dialog, "skinNameText"));
		Assert.True(Showing(dialog, "premiumPanel") && Showing(dialog, "buyButton"));
		Assert.Equal("$0.99", Shown(dialog, "buyButtonText"));
		// Without payNextPurchase the purchase is not paid. No skin data is added and the selected
		// skin stays 1.
		dialog.OnBuySkinClicked();
		Assert.Null(GameManager.Data.FindSkinDataById(2));
		Assert.Equal(1, GameManager.Data.main.skinId);
		UnityPurchasing.payNextPurchase = true;
		dialog.OnBuySkinClicked();
		Assert.Equal(2, Menus.Saved().main.skinId);
		Assert.NotNull(Menus.Saved().FindSkinDataById(2));
		Assert.False(Showing(dialog, "buyButton"));

		// The save folder survives the reset, and deleting data.bin leaves only the purchase
		// restore to bring skin 2 back.
		var path = Application.persistentDataPath;
		World.Reset();
		Application.persistentDataPath = path;
		SaveUtils.Delete("data.bin");
		Scenes.Start();
		new GameObject("Store").AddComponent<MyIAPManager>();
		new GameObject("IAPListener").AddComponent<IAPListener>();
		Assert.Null(GameManager.Data.FindSkinDataById(2));
		Menus.Settings().RestorePurchasesClicked();
		Assert.Equal(2, GameManager.Data.main.skinId);
		Assert.NotNull(GameManager.Data.FindSkinDataById(2));
	}

	[Fact]
	public void ChestSpendsItsPriceOnAFreeSkin()
	{
		World.Start();
		var dialog = Skins();
		var chest = DialogSystem.Instance.GetDialog<ChestDialog>();
		// ForceUpdate pushes the new remote price into the dialog's price text.
		RemoteSettings.SetInt("ChestPrice", 300);
		RemoteSettings.ForceUpdate();
		Assert.Equal("300", Shown(dialog, "chestPriceText"));
		GameManager.Data.main.coins = 250;
		// With 250 coins against a price of 300, nothing is spent and the chest dialog stays
		// closed.
		dialog.OnBuyChestClicked();
		Assert.Equal(250, GameManager.Data.main.coins);
		Assert.False(chest.isActive);

		GameManager.Data.main.coins = 350;
		// 350 minus 300 leaves 50, and the chest grants skin 3, the Ghost skin.
		dialog.OnBuyChestClicked();
		Assert.Equal(50, Menus.Saved().main.coins);
		Assert.NotNull(Menus.Saved().FindSkinDataById(3));
		Assert.Equal("Ghost", Menus.Get<Text>(chest, "skinNameText").text);
		Assert.False(Showing(dialog, "chestGroup"));
	}

	[Fact]
	public void FinishedAdPaysTheRemotePriceAndASkippedOneNothing()
	{
		World.Start();
		var ads = Menus.Dialog<AdsDialog>();
		Engine.Set(ads, "videoPriceText", Scenes.Ui<Text>("Price", ads.transform));
		ads.Show();
		// The first finished ad pays 100 coins, before any remote price is set.
		ads.ShowAdsClicked();
		Assert.Equal(100, Menus.Saved().main.coins);
		RemoteSettings.SetInt("RewardedVideoPrice", 250);
		RemoteSettings.ForceUpdate();
		// A skipped ad and then an unready one both pay nothing, so the coins stay at 100.
		Advertisement.nextResult = ShowResult.Skipped;
		ads.ShowAdsClicked();
		Advertisement.ready = false;
		ads.ShowAdsClicked();
		Assert.Equal(100, GameManager.Data.main.coins);
		Advertisement.ready = true;
		ads.ShowAdsClicked();
		// 100 plus the remote price of 250 gives 350.
		Assert.Equal(350, Menus.Saved().main.coins);
	}

	static CloudDialog Cloud()
	{
		var cloud = Menus.Dialog<CloudDialog>();
		cloud.saveTimeText = Scenes.Ui<Text>("Time", cloud.transform);
		cloud.saveButton = Scenes.Ui<Button>("Save", cloud.transform);
		cloud.loadButton = Scenes.Ui<Button>("Load", cloud.transform);
		// The sign toggle is wired to OnSignClicked, so Menus.Click on it signs in.
		cloud.signToggle = Menus.MakeToggle(cloud.transform, _ => cloud.OnSignClicked());
		// The preview texture becomes the saved game's cover image, checked as a non-empty PNG
		// below.
		cloud.preview = new Texture2D(4, 4);
		cloud.Show();
		Engine.Frame();
		return cloud;
	}

	[Fact]
	public void CloudLoadBringsBackTheSavedGame()
	{
		World.Start();
		var cloud = Cloud();
		Assert.False(cloud.saveButton.interactable);
		bool? saved = null;
		// Saving before sign-in reports failure through the callback.
		MyCloud.Save("slot", new byte[1], null, "", System.TimeSpan.Zero, ok => saved = ok);
		Assert.False(saved);
		Menus.Click(cloud.signToggle);
		Assert.True(cloud.saveButton.interactable && Menus.Saved().settings.enableCloud);
		GameManager.Data.main.coins = 300;
		// Loading with no cloud save yet leaves the dialog open. The 300 coins set just before are
		// what the save then stores.
		cloud.OnLoadClicked();
		Assert.True(cloud.isActive);
		cloud.OnSaveClicked();
		Engine.Frame();
		Assert.NotEmpty(PlayGamesPlatform.savedGames.Values.Single().PngCoverImage);
		Assert.Equal("Game saved", Toast.Instance.toastText.text);
		// After a save, the time text no longer shows the "--" placeholder.
		Assert.DoesNotContain("--", cloud.saveTimeText.text);

		GameManager.Data.main.coins = 5;
		// The load replaces the 5 local coins with the saved 300.
		cloud.OnLoadClicked();
		Assert.Equal(300, GameManager.Data.main.coins);
		Assert.Equal("Game loaded", Toast.Instance.toastText.text);
	}
}
