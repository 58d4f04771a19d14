/*
 * Panel that scales itself in over 0.15 seconds and points the scene camera at itself with its own
 * vertical offset; Hide shrinks and deactivates it and gives the camera back the target and offset
 * it had before Show.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FloatingPanel : MonoBehaviour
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
	private bool minimizeOnStart = true;

	[SerializeField]
	private float offsetY;

	private Vector3 lastOffset;

	private Transform lastTarget;

	private void Start()
	{
		if (this.minimizeOnStart)
		{
			this.transform.localScale = Vector3.zero;
		}
	}

	public void Show()
	{
		this.OnShow();
		this.gameObject.SetActive(true);
		// These tweens run on scaled time, unlike Dialog's, so they stall while Time.timeScale is
		// 0.
		DOTween.Sequence().Append(this.transform.DOScale(Vector3.one, 0.15f)).AppendCallback(delegate
		{
			this.OnShowed();
		});
		// The previous target and offset are saved before being overwritten so Hide can restore
		// them.
		this.lastTarget = CameraFollow.sceneInstance.target;
		CameraFollow.sceneInstance.SetTarget(transform);
		this.lastOffset = CameraFollow.sceneInstance.offset;
		CameraFollow.sceneInstance.offset.y = offsetY;
	}

	public void Hide()
	{
		this.OnHide();
		DOTween.Sequence().Append(this.transform.DOScale(Vector3.zero, 0.15f)).AppendCallback(delegate
		{
			this.OnHided();
		    this.gameObject.SetActive(false);
		});
		// The camera is restored at once, while the shrink tween is still running.
		CameraFollow.sceneInstance.offset = this.lastOffset;
		CameraFollow.sceneInstance.SetTarget(this.lastTarget);
	}
}
