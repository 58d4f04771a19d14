using UnityEngine;

/// <summary>
/// Coin pickup: collected once when the player touches its trigger.
/// </summary>
public class Coin : MonoBehaviour
{
	private bool collected;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (collected || !other.CompareTag("Player"))
		{
			return;
		}
		collected = true;
		SceneSingleton<SceneEffects>.sceneInstance.PlayCoin(transform.position);
		Messenger.Invoke(Events.OnCoinCollected);
		Destroy(gameObject);
	}
}
