using CnControls;
using UnityEngine;

/// <summary>
/// Reads the on-screen controls for the Player each frame. While disabled it gives no input.
/// </summary>
public class PlayerInput : MonoBehaviour
{
	public float horizontal { get; private set; }

	/// <summary>
	/// Set by a press of Jump and kept until the Player uses it at its next physics step.
	/// </summary>
	public bool jump;

	private void Update()
	{
		horizontal = CnInputManager.GetAxis("Horizontal");
		jump |= CnInputManager.GetButtonDown("Jump");
	}

	private void OnDisable()
	{
		horizontal = 0;
		jump = false;
	}
}
