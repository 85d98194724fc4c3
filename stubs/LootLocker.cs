// Plain stand-in of the LootLocker sign-in service (LootLocker.Requests). Its settings: reachable
// (false when LOOTLOCKER_UNREACHABLE is set) and playerName (LOOTLOCKER_PLAYER_NAME, else "Guest").
using System;

namespace LootLocker.Requests {
  public class LootLockerResponse { public bool success; }
  public class LootLockerGuestSessionResponse : LootLockerResponse { public string player_identifier; }
  public class PlayerNameResponse : LootLockerResponse { public string name; }

  public static class LootLockerSDKManager {
    public static bool reachable = Environment.GetEnvironmentVariable("LOOTLOCKER_UNREACHABLE") == null;
    public static string playerName = Environment.GetEnvironmentVariable("LOOTLOCKER_PLAYER_NAME") ?? "Guest";
    public static void StartGuestSession(Action<LootLockerGuestSessionResponse> done) =>
      done(new() { success = reachable, player_identifier = reachable ? Guid.NewGuid().ToString() : null });
    public static void GetPlayerName(Action<PlayerNameResponse> done) => done(new() { success = reachable, name = playerName });
  }
}
