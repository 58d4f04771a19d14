using UnityEngine;

/// <summary>
/// Signal light: the detection colour while a target is seen, the idle colour otherwise
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class Signal : MonoBehaviour
{
	[SerializeField] private Color detectionColor = Color.red;
	[SerializeField] private Color idleColor = Color.green;

	private SpriteRenderer spriteRenderer;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Shows the detection look
	/// </summary>
	public void Detection()
	{
		spriteRenderer.color = detectionColor;
	}

	/// <summary>
	/// Shows the idle look
	/// </summary>
	public void Miss()
	{
		spriteRenderer.color = idleColor;
	}
}
