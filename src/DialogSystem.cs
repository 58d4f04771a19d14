/*
 * Registry of scene dialogs, looked up by GameObject name or exact type, that closes every open
 * dialog instantly when the active scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogSystem : ISSingleton<DialogSystem>
{
    public Dialog[] dialogs;

    private void Start()
    {
		SceneManager.activeSceneChanged += this.OnActiveSceneChaged;
    }

	public void OnActiveSceneChaged(Scene last, Scene next)
	{
		foreach (var dialog in this.dialogs)
		{
			if (dialog.isActive)
			{
				dialog.HideImmediatly();
			}
		}
	}

    /// <summary>
    /// Returns the first dialog whose object name matches, or null.
    /// </summary>
    public Dialog GetDialog(string name)
    {
        foreach (var dialog in this.dialogs)
        {
            if (dialog.name == name)
            {
                return dialog;
            }
        }
        return null;
    }

    public T GetDialog<T>() where T : Dialog
    {
        foreach (var dialog in this.dialogs)
        {
            // Compares exact runtime types, so a subclass of T does not match; null if none does.
            if (dialog.GetType() == typeof(T))
            {
                return (T)dialog;
            }
        }
        return null;
    }
}
