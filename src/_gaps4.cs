// TEMPORARY compile shims for issue 4; the issue replaces them with the real classes.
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
