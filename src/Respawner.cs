/*
 * Spawns the player from the current skin's prefab at the respawn point and points the camera at
 * it, first when the scene starts and again after each death. A death, received through Messenger,
 * allows respawning after half a second. Fresh movement, Jump or Hands input then spawns a new
 * player and broadcasts OnPlayerRespawned.
 */
using DG.Tweening;
using UnityEngine;

public class Respawner : MonoBehaviour {
    public Transform respawn;
    
    private GameObject currentPlayer;
    private bool dead;
    
    private bool canRespawn = false;
    /// <summary>
    /// A respawn needs an axis to go from zero to non-zero while respawning is allowed. Starting
    /// true means a direction already held at that moment is ignored until it is released.
    /// </summary>
    private bool horizontalDown = true;
    private bool verticalDown = true;

    private void Awake() {
        Messenger.RegisterAll(this);
    }

    private void Start() {
        // A tagged Respawn object in the scene overrides the inspector value.
        var find = GameObject.FindGameObjectWithTag("Respawn");
        if (find != null) {
            respawn = find.transform;
        }
        SceneSingleton<CameraFollow>.sceneInstance.SetPosition(respawn.transform.position);
        RespawnPlayer();
    }

    private void Update() {
        // Input is ignored until AllowRespawn runs, 0.5 s after the death event.
        if (!canRespawn) {
            return;
        }
        var horizontalAxis = CnControls.CnInputManager.GetAxisRaw("Horizontal");
        if (horizontalAxis != 0) {
            if (!horizontalDown) {
                horizontalDown = true;
                RespawnPlayer();
                // Each early return limits input to at most one respawn per frame.
                return;
            }
        } else {
            horizontalDown = false;
        }
        
        var verticalAxis = CnControls.CnInputManager.GetAxisRaw("Vertical");
        if (verticalAxis != 0) {
            if (!verticalDown) {
                verticalDown = true;
                RespawnPlayer();
                return;
            }
        } else {
            verticalDown = false;
        }
        
        if (CnControls.CnInputManager.GetButtonDown("Jump")) {
            RespawnPlayer();
            return;
        }
        if (CnControls.CnInputManager.GetButtonDown("Hands")) {
            RespawnPlayer();
        }
    }

    [Messenger.Handler(Events.OnPlayerDied)]
    private void OnPlayerDied() {
        dead = true;
        // The delay keeps input made at the moment of death from respawning at once.
        Invoke(nameof(AllowRespawn), 0.5f);
    }

    private void AllowRespawn() {
        canRespawn = true;
    }

    [Messenger.Handler(Events.OnPlayerSkinSelected)]
    public void OnPlayerSkinSelected() {
        // Swaps in the newly selected skin at the current player's position and rotation, then
        // retargets the camera. With no player, the next respawn brings the new skin.
        if (currentPlayer == null) {
            return;
        }
        var playerPrefab = ISSingleton<GameManager>.Instance.FindSkinViewDataById(GameManager.Data.main.skinId).prefab;
        var newPlayer = Instantiate(playerPrefab);
        newPlayer.transform.position = currentPlayer.transform.position;
        newPlayer.transform.eulerAngles = currentPlayer.transform.eulerAngles;
        Destroy(currentPlayer);
        currentPlayer = newPlayer;
        SceneSingleton<CameraFollow>.sceneInstance.SetTarget(currentPlayer.transform);
    }

    private void RespawnPlayer() {
        dead = false;
        // Clearing canRespawn first stops further input from spawning a second player until the
        // next death.
        canRespawn = false;
        var playerPrefab = ISSingleton<GameManager>.Instance.FindSkinViewDataById(GameManager.Data.main.skinId).prefab;
        currentPlayer = Instantiate(playerPrefab);
        currentPlayer.transform.position = respawn.position;
        SceneSingleton<CameraFollow>.sceneInstance.SetTarget(currentPlayer.transform);
        Messenger.Invoke(Events.OnPlayerRespawned);
    }
}
