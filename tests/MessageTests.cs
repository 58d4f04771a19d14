/*
 * These tests cover three things. The first is the attribute-driven Messenger: RegisterAll finds a
 * component's handler methods, and Invoke calls them by event. The second is dialog and panel show
 * and hide animations, which run while time scale is 0 and end when the scene changes. The third
 * is toasts, where each new one replaces the last and stays up for a time set by its length.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Messages, dialogs and toasts.</summary>
public class MessageTests
{
	/// <summary>
	/// These counters record how often each handler ran. The true argument on the ad handlers lets
	/// them fire on an inactive object.
	/// </summary>
	public class Listener : MonoBehaviour
	{
		public int updates, ads, args;

		[Messenger.Handler(Events.OnUIUpdated)]
		private void OnUIUpdated() => updates++;

		[Messenger.Handler(Events.OnAdsShowed, true)]
		[Messenger.Handler(Events.OnHelpActivated, true)]
		private void OnAds() => ads++;

		[Messenger.Handler(Events.OnEnemyDied)]
		private void OnEnemyDied(int count) => args += count;
	}

	[Fact]
	public void HandlersSkipInactiveObjectsUnlessAskedAndDropDestroyedOnes()
	{
		World.Reset();
		var first = new GameObject("A").AddComponent<Listener>();
		var second = new GameObject("B").AddComponent<Listener>();
		// Registering the same component twice still yields one call per event.
		Messenger.RegisterAll(first);
		Messenger.RegisterAll(first);
		Messenger.RegisterAll(second);
		Messenger.Invoke(Events.OnUIUpdated);
		Assert.Equal(1, first.updates);

		// After first is made inactive it misses the UI update but still gets both ad events.
		// Second gets everything.
		first.gameObject.SetActive(false);
		Messenger.Invoke(Events.OnUIUpdated);
		Messenger.Invoke(Events.OnAdsShowed);
		Messenger.Invoke(Events.OnHelpActivated);
		Assert.Equal((1, 2), (first.updates, first.ads));
		Assert.Equal((2, 2), (second.updates, second.ads));

		// The handler's int parameter receives the invoke argument. Invoking without one logs a
		// type-mismatch error instead of calling it.
		Messenger.Invoke(Events.OnEnemyDied, 3);
		Assert.Equal(3, second.args);
		Messenger.Invoke(Events.OnEnemyDied);
		Assert.Contains(Debug.errors, e => e.StartsWith("Type mismatch! Event: OnEnemyDied"));

		// Once the destroyed object is gone after a frame, the event no longer reaches it and its
		// count stays at 2.
		Object.Destroy(second.gameObject);
		Engine.Frame();
		Messenger.Invoke(Events.OnUIUpdated);
		Assert.Equal(2, second.updates);
	}

	/// <summary>
	/// With time scale 0, the dialog still reaches full scale within 0.2 s. A hide that is
	/// interrupted 0.05 s in by a show leaves it open. The panel hides itself when it starts.
	/// Loading another scene closes an open dialog.
	/// </summary>
	[Fact]
	public void DialogsAnimateInUnscaledTimeAndCloseOnSceneChange()
	{
		World.Start();
		var dialog = Scenes.Dialog<Dialog>("Pause", DialogSystem.Instance.transform);
		var shown = 0;
		dialog.OnShown += () => shown++;
		Time.timeScale = 0;
		dialog.Show();
		Assert.True(dialog.isActive && dialog.gameObject.activeSelf);
		Engine.Advance(0.2f);
		Assert.Equal((1, Vector3.one), (shown, dialog.transform.localScale));
		dialog.Hide();
		Engine.Advance(0.05f);
		dialog.Show();
		Engine.Advance(0.3f);
		Assert.True(dialog.gameObject.activeSelf);
		dialog.Hide();
		Engine.Advance(0.3f);
		Assert.False(dialog.isActive || dialog.gameObject.activeSelf);

		var panelObject = Scenes.Inactive("Panel");
		var panel = panelObject.AddComponent<DialogPanel>();
		Engine.Set(panel, "dialog", panelObject.transform);
		panelObject.SetActive(true);
		Engine.Frame();
		Assert.False(panelObject.activeSelf);
		panel.Show();
		Engine.Advance(0.3f);
		Assert.Equal(Vector3.one, panelObject.transform.localScale);
		panel.Hide();
		Engine.Advance(0.3f);
		Assert.False(panelObject.activeSelf);

		dialog.Show();
		Engine.AddScene("Next", () => { });
		World.Load("Next");
		Assert.False(dialog.isActive || dialog.gameObject.activeSelf);
	}

	[Fact]
	public void ToastsReplaceEachOtherAndLastByLength()
	{
		World.Start();
		Toast.Show("first toast");
		Engine.Frame();
		Toast.Show("second");
		Engine.Frame();
		var toast = Object.FindObjectOfType<Toast>();
		Assert.Equal("second", toast.toastText.text);
		Assert.Same(DialogSystem.Instance.transform, toast.transform.parent);
		// 0.5 + 6 * 0.15 = 1.4 s, then the hide animation.
		Engine.Advance(1.3f);
		Assert.True(toast.gameObject.activeSelf);
		// The earlier hide of the new toast depends on its own length. Had the old 4 s timer
		// applied, it would have hidden the new toast about 3.5 s after it appeared, but it is
		// still up at 4.9 s and gone by 5.3 s.
		Engine.Advance(0.4f);
		Assert.False(toast.gameObject.activeSelf);

		// A scene change between two toasts: the first one's timer does not hide the second.
		Toast.Show("old", 4);
		Engine.Advance(0.5f);
		Engine.AddScene("Next", () => { });
		World.Load("Next");
		Toast.Show("new", 5);
		Engine.Advance(4.9f);
		Assert.True(toast.gameObject.activeSelf);
		Engine.Advance(0.4f);
		Assert.False(toast.gameObject.activeSelf);
	}
}
