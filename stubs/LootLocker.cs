// Plain stand-in of the LootLocker sign-in service (LootLocker.Requests). Its settings: reachable
// (false when LOOTLOCKER_UNREACHABLE is set) and playerName (LOOTLOCKER_PLAYER_NAME, else "Guest").
using System;
using static System.Environment;

namespace LootLocker.Requests {
  public class LootLockerResponse { public bool success; }
  public class LootLockerGuestSessionResponse : LootLockerResponse { public string player_identifier; }
  public class PlayerNameResponse : LootLockerResponse { public string name; }

  public static class LootLockerSDKManager {
    public static bool reachable = GetEnvironmentVariable("LOOTLOCKER_UNREACHABLE") == null;
    public static string playerName = GetEnvironmentVariable("LOOTLOCKER_PLAYER_NAME") ?? "Guest";
    /// <summary>
    /// done runs at once here, while the real SDK answers later.
    /// </summary>
    public static void StartGuestSession(Action<LootLockerGuestSessionResponse> done) =>
      done(new() { success = reachable, player_identifier = Guid.NewGuid().ToString() });
    public static void GetPlayerName(Action<PlayerNameResponse> done) => done(new() { success = reachable, name = playerName });
  }
}
