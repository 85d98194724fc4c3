/*
 * Starts a play session either offline or through a Fusion NetworkRunner, then announces readiness
 * through OnInitialize. Start reads LoadingManager.PLAYING_ONLINE inside a call scheduled through
 * DOAfter with a 0.05 delay. Offline, it instantiates the local player prefab directly. Online, it
 * adds a runner in Shared mode and joins a fixed session name. OnInitialize fires after the
 * offline instantiate, or online only once StartGame's await completes. As the runner's callback
 * target, it spawns a networked player on join and despawns it on leave, tracking each in a
 * dictionary keyed by PlayerRef.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fusion;
using Fusion.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour, INetworkRunnerCallbacks {
  [DisplayWithoutEdit] public int seed = 0;
  public bool Online = false;
  private NetworkRunner runner = null;
  public Action OnInitialize;
  public static GameManager Instance { get; private set; }

  private Dictionary<PlayerRef, NetworkObject> _spawnedCharacters = new Dictionary<PlayerRef, NetworkObject>();
  private bool spawned;
  [SerializeField] private GameObject playerPrefab = null;
  [SerializeField] private NetworkPrefabRef networkPlayerPrefab = NetworkPrefabRef.Empty;
  
  private void Awake() {
    // A second GameManager destroys its own GameObject, so Instance keeps pointing at the first
    // one created.
    if (Instance == null) Instance = this;
    else if (Instance != this) Destroy(gameObject);
  }

  private void Start() {
    this.DOAfter(() => {
      Online = LoadingManager.PLAYING_ONLINE;
      if (Online) StartGame(GameMode.Shared);
      else {
        Instantiate(playerPrefab, Vector2.zero, Quaternion.identity);
        InitializeGame();
      }
    }, 0.05f);
  }

  private async void StartGame(GameMode mode) {
    // The runner is added and registered for callbacks before StartGame, so OnPlayerJoined can
    // already reach this object while the session starts.
    runner = gameObject.AddComponent<NetworkRunner>();
    runner.ProvideInput = true;
    runner.AddCallbacks(this);

    // The session loads the scene that is active now, and subscribers to OnInitialize are not
    // invoked until this await finishes.
    await runner.StartGame(new StartGameArgs() {
      GameMode = mode,
      SessionName = "TestRoom",
      Scene = SceneManager.GetActiveScene().buildIndex,
      SceneManager = gameObject.AddComponent<NetworkSceneManagerDefault>()
    });

    InitializeGame();
  }

  private void InitializeGame() => OnInitialize?.Invoke();

  #region Custom

  public void OnInput(NetworkRunner runner, NetworkInput input) { }
  public void OnInputMissing(NetworkRunner runner, PlayerRef player, NetworkInput input) { }
  public void OnShutdown(NetworkRunner runner, ShutdownReason shutdownReason) { }
  public void OnConnectedToServer(NetworkRunner runner) { }
  public void OnDisconnectedFromServer(NetworkRunner runner) { }
  public void OnConnectRequest(NetworkRunner runner, NetworkRunnerCallbackArgs.ConnectRequest request, byte[] token) { }
  public void OnConnectFailed(NetworkRunner runner, NetAddress remoteAddress, NetConnectFailedReason reason) { }
  public void OnUserSimulationMessage(NetworkRunner runner, SimulationMessagePtr message) { }
  public void OnSessionListUpdated(NetworkRunner runner, List<SessionInfo> sessionList) { }
  public void OnCustomAuthenticationResponse(NetworkRunner runner, Dictionary<string, object> data) { }
  public void OnHostMigration(NetworkRunner runner, HostMigrationToken hostMigrationToken) { }
  public void OnReliableDataReceived(NetworkRunner runner, PlayerRef player, ArraySegment<byte> data) { }
  public void OnSceneLoadDone(NetworkRunner runner) { }
  public void OnSceneLoadStart(NetworkRunner runner) { }

  public void OnPlayerJoined(NetworkRunner runner, PlayerRef player) {
    // The spawned flag lets this instance spawn at most one networked player, so later joins get
    // no entry in _spawnedCharacters and Add never sees a duplicate key.
    if (!spawned) {
      spawned = true;
      NetworkObject networkPlayerObject = runner.Spawn(networkPlayerPrefab, Vector2.zero, Quaternion.identity, player);
      _spawnedCharacters.Add(player, networkPlayerObject);
    }
  }

  public void OnPlayerLeft(NetworkRunner runner, PlayerRef player) {
    // Players without an entry, such as those who joined after the first spawn, are left untouched
    // here.
    if (_spawnedCharacters.TryGetValue(player, out NetworkObject networkObject)) {
      runner.Despawn(networkObject);
      _spawnedCharacters.Remove(player);
    }
  }

  #endregion
}
