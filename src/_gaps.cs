// TEMPORARY compile shims while the issues are worked on; each issue replaces its own part.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public abstract class MineBase : Enemy
{
	protected bool isDetonated;
	protected virtual void Awake() { }
	public void Activate() { }
	public virtual void Deactivate() { }
	protected abstract void OnDetonated();
	protected void ApplyDamage() { }
	protected void ApplyDamage(Vector3 position) { }
}
public class Signal : MonoBehaviour { public void Detection() { } public void Miss() { } }
public class SpriteSwitcher : MonoBehaviour { public void Switch() { } }
public class ParticleLauncher : MonoBehaviour { public event Action OnLauncherShoot = delegate { }; public event Action OnLauncherReloaded = delegate { }; public bool isReady; public void Launch() { } }
public class Player : MonoBehaviour { public event Action<PlayerState, PlayerState> onStateChanged = delegate { }; }
public class PlayerInput : MonoBehaviour { }
public class CameraFollow : SceneSingleton<CameraFollow> { public Transform target; public Vector3 offset; public void SetTarget(Transform t) { } public void SetPosition(Vector3 p) { } public void Shake(float s) { } }
public class ChestDialog : Dialog { }
public class MyIAPManager : ISSingleton<MyIAPManager> { public event Action<string> PurchaseCompleted = delegate { }; public IStoreController GetStoreController() => null; public void BuyProduct(string id) { } public void RestorePurchasesFromIAPData() { } }
public class Pattern { }
