/*
 * Panel that pops a child dialog transform in with an OutBack overshoot and out with InBack, over
 * 0.25 seconds on unscaled time, activating this object before showing and deactivating it after
 * the shrink.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class DialogPanel : MonoBehaviour
{
	public event Action OnShow = delegate()
    {
		
    };

	public event Action OnShowed = delegate()
    {
		
    };

	public event Action OnHide = delegate()
    {
		
    };

	public event Action OnHided = delegate()
    {
		
    };

    [SerializeField]
    private Transform dialog;

	/// <summary>
	/// Holds the running scale sequence; each Show or Hide kills it before starting its own.
	/// </summary>
	public Sequence observer;

    [SerializeField]
    private bool minimizeOnStart = true;

    private void Start()
    {
        // When set, the panel starts inactive and collapsed so the first Show grows it from zero.
        if (this.minimizeOnStart)
        {
            this.dialog.localScale = Vector3.zero;
            base.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        base.gameObject.SetActive(true);
		// Scale always restarts from zero here, even if the panel is already open.
		this.dialog.localScale = Vector3.zero;
        this.OnShow();
		this.observer.Kill(false);
		this.observer = DOTween.Sequence().Append(this.dialog.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack)).AppendCallback(delegate
        {
            this.OnShowed();
        }).SetUpdate(true);
    }

    public void Hide()
    {
        this.OnHide();
		this.observer.Kill(false);
		this.observer = DOTween.Sequence().Append(this.dialog.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack)).AppendCallback(delegate
		{
			this.OnHided ();
		    base.gameObject.SetActive(false);
		}).SetUpdate(true);
    }


}
