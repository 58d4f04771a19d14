/*
 * Component with empty Start and Update, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasWorld : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
