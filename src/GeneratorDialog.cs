/*
 * Starts a generated level: queues level number 1, the chosen complexity and the target scene
 * through Mail, then loads SceneLoader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GeneratorDialog : Dialog
{
	public void Begin(int complexity)
	{
		HideImmediatly();
		Mail.AddPackage("Generator", "LevelNumber", 1);
		Mail.AddPackage("Generator", "Complexity", complexity);
		Mail.AddPackage("SceneLoader", "LoadingScene", "Generator");
		SceneManager.LoadScene("SceneLoader");
	}
}
