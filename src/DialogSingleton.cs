using UnityEngine;

/// <summary>
/// Static access to one Dialog component through its singleton instance.
/// </summary>
[RequireComponent(typeof(Dialog))]
public class DialogSingleton<T> : ISSingleton<T> where T : DialogSingleton<T>
{
	private Dialog dialog;

	public static bool isActive
	{
		get
		{
			// Reads the instance, so it needs the singleton to exist and Init to have run.
			bool rtype = ((DialogSingleton<T>)DialogSingleton<T>.Instance).dialog.isActive;
			return rtype;
		}
	}

    protected override void Init()
    {
        this.dialog = this.GetRequiredComponent<Dialog>();
    }

    public static void Show()
    {
        ((DialogSingleton<T>)DialogSingleton<T>.Instance).dialog.Show();
    }

    public static void Hide()
    {
        ((DialogSingleton<T>)DialogSingleton<T>.Instance).dialog.Hide();
    }

    public static void HideImmediatly()
    {
        ((DialogSingleton<T>)DialogSingleton<T>.Instance).dialog.HideImmediatly();
    }
}
