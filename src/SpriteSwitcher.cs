using UnityEngine;

/// <summary>
/// Swaps the sprite of its renderer to the second one, as a bomb does when it goes off
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteSwitcher : MonoBehaviour
{
	[SerializeField] private Sprite secondSprite;

	public void Switch()
	{
		GetComponent<SpriteRenderer>().sprite = secondSprite;
	}
}
