/*
 * Keeps a Text label showing the player's coin count, refreshed at Awake and on every OnUIUpdated
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CoinUpdater : MonoBehaviour
{
	private Text text;

	private void Awake()
	{
		Messenger.RegisterAll(this);
		this.text = base.GetComponent<Text>();
		this.OnUIUpdated();
	}

	[Messenger.Handler(Events.OnUIUpdated, false)]
	private void OnUIUpdated()
	{
		this.text.text = GameManager.Data.main.coins.ToString();
	}
}
