/*
 * Shows a goal effect when a collider leaves this trigger more than tolerance below the height at
 * which it entered.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
	public ParticleSystem goalParticle;
	public float tolerance;
	private float positionY;

	void Start ()
	{

	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		positionY = other.transform.position.y;
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if ( positionY - tolerance > other.transform.position.y)
			Goal();
	}

	private void Goal()
	{
		goalParticle.Play();
		Toast.Show("Goal!");
	}
}
