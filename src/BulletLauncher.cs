using UnityEngine;


/// <summary>
/// Launcher for bullets
/// </summary>
public class BulletLauncher : MonoBehaviour
{
	[SerializeField] private GameObject bulletPrefab;
	[SerializeField] private float reloadTime = 3f;
	
	private bool canLaunch = true;
	
	/// <summary>
	/// On launcher reloaded/
	/// </summary>
	public event System.Action OnLaucherReloaded = delegate {  };

	/// <summary>
	/// Return true, if current launcher ready for shoot
	/// </summary>
	public bool isReady => canLaunch;

	/// <summary>
	/// Launch bullet
	/// </summary>
	/// <returns></returns>
	public GameObject Launch()
	{
		// Returns null while reloading, so callers must check the result.
		if (!canLaunch) return null;
		
		var bullet = Instantiate(bulletPrefab, transform.position, transform.rotation, Root.transform);
		
		// The coroutine is started by name, so renaming Reload breaks this only at runtime.
		StartCoroutine("Reload", reloadTime);

		return bullet;
	}
	
	/// <summary>
	/// Delay for reload
	/// </summary>
	/// <param name="time">Reload time</param>
	/// <returns></returns>
	private System.Collections.IEnumerator Reload(float time)
	{
		// This runs synchronously inside StartCoroutine, so a second Launch in the same frame is
		// already refused.
		canLaunch = false;
		yield return new WaitForSeconds(time);
		// Listeners run before canLaunch is restored, so isReady still reads false inside them.
		OnLaucherReloaded.Invoke();
		canLaunch = true;
	}
}
