/*
 * Raises the level-ended event when any collider enters this trigger.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Exit : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		Messenger.Invoke(Events.OnLevelEnded);
	}
}
