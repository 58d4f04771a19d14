/*
 * Generic base exposing the Dialog on the same object through static Show, Hide, HideImmediatly
 * and isActive, each routed through the single Instance.
 */
using UnityEngine;

[RequireComponent(typeof(Dialog))]
public class DialogSingleton<T> : ISSingleton<T> where T : DialogSingleton<T>
{
	private Dialog dialog;

	public static bool isActive
	{
		get
		{
			return Instance.dialog.isActive;
		}
	}

    protected override void Init()
    {
        // The statics use this cached Dialog, so Init must have run first.
        this.dialog = this.GetRequiredComponent<Dialog>();
    }

    public static void Show()
    {
        Instance.dialog.Show();
    }

    public static void Hide()
    {
        Instance.dialog.Hide();
    }

    public static void HideImmediatly()
    {
        Instance.dialog.HideImmediatly();
    }
}
