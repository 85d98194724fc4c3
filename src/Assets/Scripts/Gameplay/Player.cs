/*
 * Central component of a player object. Awake gathers the movement, visuals, state, health and
 * hand components. Start then either destroys the listed owner-only objects or, on the peer with
 * state authority, makes this the static Instance, sets the networked name and initializes each
 * part with itself. OnInitialized is raised and Initialized set only after those parts are
 * initialized.
 */
using System.Collections.Generic;
using UnityEngine;
using Fusion;

public class Player : NetworkBehaviour {
  #region Networking

  public static bool Initialized = false;
  public static System.Action<Player> OnInitialized;

  /// <summary>
  /// Every change to Name runs OnNameChanged, which pushes the new text to the Namer.
  /// </summary>
  [Networked(OnChanged = nameof(OnNameChanged))] private NetworkString<_32> Name { get; set; }

  public static void OnNameChanged(Changed<Player> changed) {
    Player player = changed.Behaviour;
    player.Namer.UpdateName(player.Name.ToString());
  }
  
  #endregion

  public static System.Action<Vector2> OnSpawn;
  public static Player Instance { get; private set; }
  public PlayerMovement Movement { get; private set; }
  public PlayerVisuals Visuals { get; private set; }
  public PlayerStateManager StateManager { get; private set; }
  public PlayerHealth Health { get; private set; }
  public PlayerHand Hand { get; private set; }
  public PlayerNamer Namer;
  public NetworkObject netObj;
  public List<GameObject> DestroyIfNetObjIsntMine;

  private void Awake() {
    netObj = GetComponent<NetworkObject>();
    Movement = GetComponent<PlayerMovement>();
    Visuals = GetComponentInChildren<PlayerVisuals>();
    StateManager = GetComponentInChildren<PlayerStateManager>();
    Health = GetComponentInChildren<PlayerHealth>();
    Hand = GetComponentInChildren<PlayerHand>();
  }

  private void Start() {
    // Peers without state authority stop here, so Instance, the component Init calls and
    // OnInitialized happen only on the owning peer.
    if (!netObj.HasStateAuthority) DestroyIfNetObjIsntMine.ForEach(x => Destroy(x.gameObject));
    else {
      Instance = this;

      Name = LoadingManager.PLAYER_NAME;
      Visuals.Init(this);
      Movement.Init(this);
      StateManager.Init(this);
      Health.Init(this);
      Hand.Init(this);

      // OnSpawn is static, so the handler added here responds to any Vector2 raised through it by
      // moving this player there with the spawn animation.
      OnSpawn += p => {
        Movement.spawnWithAnim = true;
        Movement.Spawn(p);
      };

      OnInitialized?.Invoke(this);
      Initialized = true;
    }
  }
}
