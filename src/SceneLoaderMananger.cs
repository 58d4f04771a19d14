/*
 * Loads the scene named by the LoadingScene mail package, falling back to the inspector value. It
 * waits 0.25 s first, then fills the slider with load progress each frame until loading finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoaderMananger : MonoBehaviour {
    [SerializeField]
    private Slider loadingSlider;
    [SerializeField]
    private string loadingScene = "Home";

    private void Start() {
        loadingScene = Mail.GetPackage("LoadingScene", loadingScene);
        StartCoroutine("LoadNewScene");
    }

    private IEnumerator LoadNewScene() {
        yield return new WaitForSeconds(0.25f);
        var async = SceneManager.LoadSceneAsync(loadingScene);
        while (!async.isDone) {
            loadingSlider.value = async.progress;
            yield return null;
        }
    }
}
