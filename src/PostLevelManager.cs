/*
 * Runs the level-complete screen. Awake reads the results from Mail packages. Start spawns the
 * current skin's player inside the lift with physics and input turned off, then tweens move the
 * lift in, open the dialog and count up the coin text. The Home and Continue buttons pick the next
 * scene, the lift tweens out, and after moveTime the scene name is mailed to the SceneLoader
 * scene, which is then loaded.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PostLevelManager : MonoBehaviour {
    public int coins;
    public int deaths;
    public TimeSpan time = new TimeSpan();
    public bool end;
    public bool generator;

    public int enemies;
    [SerializeField]
    private Transform lift;
    
    [SerializeField]
    private Transform centerPoint;
    [SerializeField]
    private Transform outPoint;

    [SerializeField]
    private DialogPanel completeDialog;

    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Text deathsText;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text enemiesText;

    private Vector3 offset = new Vector3(0, -1.175f);
    private float moveTime = 2;
    private float dialogDelay = 1;
    private int levelNumber = -1;

    private void Awake() {
        coins = Mail.GetPackage("Coins", coins);
        end = Mail.GetPackage("End", end);
        generator = Mail.GetPackage("Generator", generator);
        time = Mail.GetPackage("Time", time);
        deaths = Mail.GetPackage("Deaths", deaths);
        enemies = Mail.GetPackage("Enemies", enemies);
        levelNumber = Mail.GetPackage("LevelNumber", levelNumber);
        // When the level came from the generator, the level number is posted again under the
        // Generator key.
        if (generator) {
            Mail.AddPackage("Generator", "LevelNumber", levelNumber);
        }
    }

    private void Start() {
        var playerPrefab = ISSingleton<GameManager>.Instance.FindSkinViewDataById(GameManager.Data.main.skinId).prefab;
        var player = Instantiate(playerPrefab, lift.transform);
        player.transform.position = lift.transform.position + offset;
        player.GetComponent<Rigidbody2D>().simulated = false;
        player.GetComponent<PlayerInput>().enabled = false;
        DoStartAnimation();
        deathsText.text = deaths.ToString();
        // TimeSpan.ToString puts fractional seconds after a dot, so splitting on '.' drops them:
        // 00:03:25.4810000 becomes 00:03:25.
        timeText.text = time.ToString().Split('.')[0];
        enemiesText.text = enemies.ToString();
    }

    private void DoStartAnimation() {
        var coinCountAnimation = 0;
        // The lift move runs alongside the sequence. After dialogDelay (1 s) the dialog opens, and
        // 0.25 s later the coin label counts from 0 to coins over 1 s, while the lift is still on
        // its 2 s move.
        lift.transform.DOMove(centerPoint.position, moveTime).SetEase(Ease.OutSine);
        DOTween.Sequence()
            .AppendInterval(dialogDelay)
            .AppendCallback(() => {
                completeDialog.Show();
            })
            .AppendInterval(0.25f)
            .Append(DOTween.To(() => coinCountAnimation, newValue => {
                coinCountAnimation = newValue;
                coinText.text = coinCountAnimation.ToString();
            }, coins, 1));
    }

    public void OnHomeClicked() {
        DoEndAnimation("Home");
    }

    public void OnContinueClicked() {
        // Generator takes precedence over end. Otherwise the scene of the level at GameManager's
        // currentLevelId is loaded.
        if (generator) {
            DoEndAnimation("Generator");
        } else if (end) {
            DoEndAnimation("Home");
        } else {
            DoEndAnimation(ISSingleton<GameManager>.Instance.FindLevelViewDataById(ISSingleton<GameManager>.Instance.currentLevelId).scene);
        }
    }

    public void DoEndAnimation(string nextScene) {
        completeDialog.Hide();
        lift.transform.DOMove(outPoint.position, moveTime)
            .SetEase(Ease.InSine);

        // The empty interval of moveTime makes the scene switch wait until the lift has finished
        // moving out.
        DOTween.Sequence()
            .AppendInterval(moveTime)
            .AppendCallback(() => {
                Mail.AddPackage("SceneLoader", "LoadingScene", nextScene);
                SceneManager.LoadScene("SceneLoader");
            });
    }
}
