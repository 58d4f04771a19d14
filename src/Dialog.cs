/*
 * Base for popup dialogs: Show activates the object and tweens its scale up to one, Hide tweens it
 * to zero and then deactivates it through HideImmediatly. A single sequence is kept so each new
 * show or hide kills the running one.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Dialog : MonoBehaviour
{
	/// <summary>
	/// Empty default handlers let the events be invoked without null checks.
	/// </summary>
	public event Action OnShow = delegate
    {
		
    };

    public event Action OnShown = delegate
    {
		
    };

    public event Action OnHide = delegate
    {
		
    };

    public event Action OnHided = delegate 
    {
		
    };

    public bool isActive
    {
        get;
        private set;
    }

	public float animationTime = 0.15f;
	public Ease showEase = Ease.OutSine;
	public Ease hideEase = Ease.InSine;

	private Sequence animation;

    public virtual void Show()
    {
		animation.Kill (false);
		// Scale resets to zero only when the dialog was closed; re-showing an open or closing
		// dialog grows from its current scale.
		if (!this.isActive)
        {
            base.gameObject.SetActive(true);
			this.transform.localScale = Vector3.zero;
        }
        this.OnShow();
        this.isActive = true;
		// SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
		// is 0, as in the pause dialog.
		animation = DOTween.Sequence ()
			.Append (this.transform.DOScale (Vector3.one, animationTime).SetEase(showEase))
			.AppendCallback (delegate {
				OnShown ();
			}).SetUpdate (true);
    }

    public virtual void Hide()
    {
        this.OnHide();
		// Kills a running show, so its OnShown cannot fire after OnHide. isActive stays true until
		// the shrink finishes.
		animation.Kill (false);
		animation = DOTween.Sequence()
			.Append(this.transform.DOScale(Vector3.zero, animationTime).SetEase (hideEase))
			.AppendCallback(delegate {
				OnHided ();
                this.HideImmediatly();
			}).SetUpdate (true);
    }

    public virtual void HideImmediatly()
    {
        this.isActive = false;
        base.transform.localScale = Vector3.zero;
        base.gameObject.SetActive(false);
    }
}
