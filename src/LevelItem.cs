/*
 * A single level button in the level list. Init looks up saved data by the level's id: if the data
 * exists, it shows the level number and unlocks the button; otherwise it shows the locker.
 * Clicking an unlocked item stores the level id, passes the level's scene to Mail, and loads the
 * SceneLoader scene. Each OnUIUpdated message reruns Init with the stored data and index, so newly
 * unlocked levels appear without rebuilding the list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour
{
    [SerializeField]
    private Text indexText;
    [SerializeField]
    private Image locker;

    public LevelViewData levelViewData;

    public bool isEnable { get; private set; }

    private int index;


    private void Awake()
    {
        Messenger.RegisterAll(this);
    }

    public void Init(LevelViewData levelViewData, int index)
    {
        // With null data, nothing changes, so a fresh item stays disabled, and each later refresh
        // returns here again.
        if (levelViewData == null)
        {
            return;
        }

        this.levelViewData = levelViewData;
        this.index = index;

        var levelData = GameManager.Instance.data.FindLevelDataById(levelViewData.id);
        if (levelData != null)
        {
            locker.gameObject.SetActive(false);
            indexText.gameObject.SetActive(true);
            indexText.text = index.ToString();
        }
        else
        {
            locker.gameObject.SetActive(true);
            indexText.gameObject.SetActive(false);
        }
        isEnable = levelData != null;
    }

    public void OnLevelItemClicked()
    {
        if (isEnable)
        {
            GameManager.Instance.currentLevelId = levelViewData.id;

            Mail.AddPackage("SceneLoader", "LoadingScene", levelViewData.scene);
            SceneManager.LoadScene("SceneLoader");
        }
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    public void OnUIUpdated()
    {
        Init(levelViewData, index);
    }
}
