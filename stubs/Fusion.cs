// Plain stand-in of Photon Fusion and its cloud (Fusion, Fusion.Sockets), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace Fusion {
  public class NetworkedAttribute : Attribute { public string OnChanged; }
  public class _32 { }
  public record struct PlayerRef(int PlayerId);
  public struct NetworkPrefabRef { public GameObject prefab; public static NetworkPrefabRef Empty => default; }
  public enum GameMode { Shared }
  public class StartGameArgs { public GameMode GameMode; public string SessionName; public int Scene; public NetworkSceneManagerDefault SceneManager; }
  public class NetworkSceneManagerDefault : MonoBehaviour { }
  public struct NetworkInput { }
  public struct SimulationMessagePtr { }
  public enum ShutdownReason { }
  public class SessionInfo { }
  public class HostMigrationToken { }
  public static class NetworkRunnerCallbackArgs { public class ConnectRequest { } }

  public record struct NetworkString<TSize>(string value) {
    public static implicit operator NetworkString<TSize>(string s) => new(s);
    public override string ToString() => value ?? "";
  }

  public class Changed<T>(T behaviour) where T : NetworkBehaviour { public T Behaviour = behaviour; }

  public class NetworkBehaviour : MonoBehaviour {
    readonly Dictionary<PropertyInfo, object> values = new();

    protected void LateUpdate() {
      foreach (var p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        if (p.GetCustomAttribute<NetworkedAttribute>() is { } networked && !Equals(p.GetValue(this), values.GetValueOrDefault(p, Activator.CreateInstance(p.PropertyType)))) {
          values[p] = p.GetValue(this);
          GetType().GetMethod(networked.OnChanged).Invoke(null, new[] { Activator.CreateInstance(typeof(Changed<>).MakeGenericType(GetType()), this) });
        }
    }
  }

  // Spawned here or offline: state authority is ours.
  public class NetworkObject : MonoBehaviour { public bool HasStateAuthority { get; set; } = true; }

  public interface INetworkRunnerCallbacks {
    void OnPlayerJoined(NetworkRunner runner, PlayerRef player);
    void OnPlayerLeft(NetworkRunner runner, PlayerRef player);
  }

  public class NetworkRunner : MonoBehaviour {
    readonly List<INetworkRunnerCallbacks> callbacks = new();
    public bool ProvideInput;
    public StartGameArgs Args;
    public PlayerRef LocalPlayer = new(1);
    public void AddCallbacks(INetworkRunnerCallbacks c) => callbacks.Add(c);
    /// <summary>
    /// Completes at once and raises only a local join, whereas Fusion connects to a session first.
    /// </summary>
    public Task StartGame(StartGameArgs args) { Args = args; Join(LocalPlayer); return Task.CompletedTask; }
    public void Join(PlayerRef player) => callbacks.ForEach(c => c.OnPlayerJoined(this, player));
    public void Leave(PlayerRef player) => callbacks.ForEach(c => c.OnPlayerLeft(this, player));
    /// <summary>
    /// inputAuthority is ignored here, unlike Fusion, which gives that player input authority.
    /// </summary>
    public NetworkObject Spawn(NetworkPrefabRef prefab, Vector3 position, Quaternion rotation, PlayerRef inputAuthority) =>
      Instantiate(prefab.prefab, position, rotation).GetComponent<NetworkObject>();
    public void Despawn(NetworkObject obj) => Destroy(obj.gameObject);
  }
}

namespace Fusion.Sockets {
  public struct NetAddress { }
  public enum NetConnectFailedReason { }
}
