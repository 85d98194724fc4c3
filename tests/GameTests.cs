using System.Linq;
using Fusion;
using LootLocker.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.InputSystem.InputSystem;

public class GameTests {
  static readonly Vector2 Up = new(0, 1);
  static int Scene => SceneManager.GetActiveScene().buildIndex;
  static T Find<T>() => Object.FindObjectsOfType<T>()[0];
  static string Text(string name) => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == name).text;

  // A scene of the example, as the menu leaves it, run for a while.
  static Player Load(string scene = "World", bool online = false, float seconds = 0.2f) {
    Program.Register();
    // The flags are set before the scene loads, so its scripts start with them.
    LoadingManager.CONNECTED = LoadingManager.PLAYING_ONLINE = online;
    LoadingManager.PLAYER_NAME = "Ada";
    SceneManager.LoadScene(scene);
    Engine.Run(seconds);
    return Player.Instance;
  }

  static void Hit(int damage, bool freeze = false, bool burn = false) =>
    Player.Instance.Health.Damage(new DamageInfo { damage = damage, dir = Up, freeze = freeze, burn = burn });

  static void Input(string control, float x, float y = 0) {
    Set(control, x, y);
    Engine.Run(0.1f);
  }

  [Fact]
  public void LoadingSignsInThenLoadsMenuOrFails() {
    LootLockerSDKManager.playerName = "Bob";
    Load("Loading", seconds: 1.2f);
    // 1.2 s covers sign-in and the switch to Menu, scene index 1.
    Assert.Equal((1, "Bob"), (Scene, LoadingManager.PLAYER_NAME));
    LootLockerSDKManager.reachable = false;
    Load("Loading", seconds: 1.5f);
    // Reset before the assert, so a failure here does not leave later tests unreachable.
    LootLockerSDKManager.reachable = true;
    Assert.Equal(("Loading failed.", 0), (Text("Status"), Scene));
  }

  [Theory, InlineData(true), InlineData(false)]
  public void PlayOnlineLoadsWorld(bool connected) {
    Load("Menu", connected);
    // Flipped to the opposite value, so the assert shows that the click sets it from the
    // connection.
    LoadingManager.PLAYING_ONLINE = !connected;
    Find<UnityEngine.UI.Button>().onClick();
    Assert.Equal((connected, 2), (LoadingManager.PLAYING_ONLINE, Scene));
  }

  [Fact]
  public void OfflineWorldInitialisesOnlyItsOwnPlayer() {
    var player = Load();
    Assert.Equal((player, "200/200", "Ada"), (Assert.Single(Object.FindObjectsOfType<Player>()), Text("HP"), Text("Name")));
    // A second copy that lacks state authority. It must neither aim nor keep its owner-only
    // objects.
    var other = Object.Instantiate(Program.PlayerPrefab, Vector3.zero, Quaternion.identity).GetComponent<Player>();
    other.netObj.HasStateAuthority = false;
    // 500,300 is 2 units right of a camera at the origin.
    Input("<Mouse>/position", 500, 300);
    Assert.Equal((player, Vector2.zero, null), (Player.Instance, other.Hand.dir, other.DestroyIfNetObjIsntMine.Find(o => o != null)));
  }

  [Fact]
  public void OnlinePlayerSpawnsOnceUntilItLeaves() {
    var player = Load(online: true);
    var runner = Find<NetworkRunner>();
    // Another player's join must add no Player here.
    runner.Join(new PlayerRef(2));
    Assert.Equal((player, "TestRoom"), (Assert.Single(Object.FindObjectsOfType<Player>()), runner.Args.SessionName));
    runner.Leave(new PlayerRef(1));
    Assert.True(player == null);
  }

  [Fact]
  public void HitsCountOnceIn1_5sAndNotWhileRolling() {
    var player = Load();
    Hit(50);
    // Falls within 1.5 s of the first hit, so it is ignored. After 1.6 s only the hit with rolling
    // off lands: 200 - 50 - 50 = 100.
    Hit(50);
    Engine.Run(1.6f);
    player.Movement.rolling = true;
    Hit(50);
    player.Movement.rolling = false;
    Hit(50);
    Assert.Equal("100/200", Text("HP"));
  }

  [Fact]
  public void KnockNeedsBalanceTimesControlAndStatsRaiseBoth() {
    var player = Load();
    Hit(99);
    Engine.Run(1.6f);
    Hit(100);
    Assert.Equal(1.4f, player.transform.position.y, 3);
    Inventory.GetStat("Strength").Level = Inventory.GetStat("Control").Level = 100;
    Inventory.UpdateStats();
    Engine.Run(1.6f);
    player.Health.HealToFull();
    Hit(100);
    // Inventory is static and outlives each test, so the stats are zeroed again.
    Inventory.GetStat("Strength").Level = Inventory.GetStat("Control").Level = 0;
    Assert.Equal((1.4f, "260/360"), (player.transform.position.y, Text("HP")));
  }

  [Fact]
  public void FreezeHoldsThePlayerAndBurnFlashesFourTimes() {
    var player = Load();
    var sprite = player.Visuals.GetComponent<SpriteRenderer>();
    Hit(1, freeze: true, burn: true);
    int flashes = 0;
    for (int i = 0; i < 95; i++) {
      Engine.Frame(0.02f);
      // A green channel of 0 marks a red flash frame.
      flashes += sprite.color.g == 0 ? 1 : 0;
    }
    player.Movement.Knock(Up, 1);
    Engine.Run(0.2f);
    player.Movement.Knock(Up, 1);
    Assert.Equal((4, 1f), (flashes, player.transform.position.y));
  }

  [Fact]
  public void DeathRespawnsWithFullHealth() {
    var player = Load();
    Hit(250);
    // The fade in, the 1 s wait and the respawn take 1.5 s; 1.7 s covers them.
    Engine.Run(1.7f);
    Assert.Equal((Vector2.zero, "200/200"), (player.transform.Pos(), Text("HP")));
  }

  [Fact]
  public void DamagerHitsThePlayerAwayFromIt() {
    var player = Load();
    Find<Damager>().info.damage = 100;
    // The damager sits at (-3,0), 0.5 away; that is within the two 0.5 radii, so they touch.
    player.transform.position = new Vector3(-3, -0.5f, 0);
    Engine.Run(0.1f);
    Assert.Equal((-1.9f, 100), (player.transform.position.y, player.Health.health));
  }

  [Fact]
  public void MouseAndStickAimTheHandUnlessSwimming() {
    var hand = Load().Hand;
    // (400,350) maps to world (0,1), straight up, which gives 90 degrees.
    Input("<Mouse>/position", 400, 350);
    hand.Rotate();
    Assert.Equal((Up, 1f, 90f), (hand.dir, hand.TmousePos.position.y, hand.transform.eulerAngles.z));
    Input("<Gamepad>/rightStick", 0.4f);
    Assert.Equal(1, hand.TmousePos.position.y);
    Input("<Gamepad>/rightStick", 0, -0.6f);
    Assert.Equal(-5, hand.TmousePos.position.y, 3);
    Player.Instance.StateManager.swimming = true;
    Input("<Mouse>/position", 450, 300);
    Assert.Equal((false, -1f), (hand.transform.GetChild(0).gameObject.activeSelf, hand.dir.y));
  }

  [Fact]
  public void ScrollZoomsNoCloserThanFour() {
    var lens = Load().Hand.vcam.m_Lens;
    Input("<Mouse>/scroll/y", 1000);
    // The scroll is released before settling, so the zoom is left to stop at its limit of 4.
    Input("<Mouse>/scroll/y", 0);
    Engine.Run(2);
    Assert.Equal(4, lens.OrthographicSize, 3);
  }

  [Fact]
  public void InteractOpensTheChestThenItsItemsArePickedUp() {
    var player = Load();
    // Inventory is static, so earlier tests may have left slots in it.
    Inventory.slots.Clear();
    Input("<Keyboard>/e", 1);
    Input("<Keyboard>/e", 0);
    // At x 0, the player was 3 from the chest, beyond 1.5 + 0.5, so nothing opened. At 1.5 away
    // they touch.
    player.transform.position = new Vector3(1.5f, 0, 0);
    Engine.Run(0.3f);
    Input("<Keyboard>/e", 1);
    Assert.Equal((0, new Vector3(3, 1, 0)), (Find<Chest>().items.Count, Find<PlayerInteraction>().prompt.position));
    Engine.Run(0.5f);
    player.transform.position = new Vector3(3, 0, 0);
    Engine.Run(0.3f);
    // The chest's 3 and 1 coins merge into one slot of 4.
    Assert.Equal((null, 4), (Object.FindObjectsOfType<ItemScript>().FirstOrDefault(), Assert.Single(Inventory.slots).amount));
  }

  [Fact]
  public void ItemSlotShowsItemOrEmpty() {
    var slot = new GameObject("Slot");
    slot.AddComponent<UnityEngine.UI.Image>();
    // The icon is the second Image; the first one is only there to come ahead of it.
    var icon = slot.AddComponent<UnityEngine.UI.Image>();
    var amount = slot.AddComponent<TMPro.TextMeshProUGUI>();
    var script = slot.AddComponent<ItemSlotScript>();
    script.UpdateSlot(new ItemSlot(new ItemObj { sprite = new Sprite { name = "Coin" } }, 3));
    Assert.Equal(("Coin", "3"), (icon.sprite.name, amount.text));
    script.UpdateSlot(null);
    Assert.Equal(("Empty", ""), (icon.sprite.name, amount.text));
  }

  [Fact]
  public void LineRunsThroughThePointsAndVoidFollowsTheCamera() {
    Load();
    Camera.main.transform.position = new Vector3(20, -40, -10);
    Engine.Run(0.1f);
    // Point 1 at (2,1) under a line at y -4 gives (2,-3).
    Assert.Equal((new Vector3(2, -3, 0), -2f), (Find<LineRenderer>().positions[1], Program.VoidMat.vectors["_VoidOffset"].y));
  }
}
