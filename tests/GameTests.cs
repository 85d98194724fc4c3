using System.Linq;
using Fusion;
using LootLocker.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.InputSystem.InputSystem;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
  static readonly Vector2 Up = new Vector2(0, 1);
  static int Scene => SceneManager.GetActiveScene().buildIndex;
  static T Find<T>() => Object.FindObjectsOfType<T>()[0];
  static string Text(string name) => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == name).text;

  // A scene of the example, as the menu leaves it (online or not), run for a while.
  static Player Load(string scene = "World", bool online = false, float seconds = 0.2f) {
    Program.Register();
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
  public void LoadingSignsInThenLoadsMenu() {
    LootLockerSDKManager.playerName = "Bob";
    Load("Loading", seconds: 0.8f);
    Assert.Equal(("Done!", 0), (Text("Status"), Scene));
    Engine.Run(0.4f);
    Assert.Equal((1, "Bob", true), (Scene, LoadingManager.PLAYER_NAME, LoadingManager.PLAYER_ID != null));
  }

  [Fact]
  public void LoadingFailsWhenUnreachable() {
    LootLockerSDKManager.reachable = false;
    Load("Loading", seconds: 1.5f);
    LootLockerSDKManager.reachable = true;
    Assert.Equal(("Loading failed.", false, 0), (Text("Status"), LoadingManager.CONNECTED, Scene));
  }

  [Theory, InlineData(true), InlineData(false)]
  public void PlayOnlineLoadsWorld(bool connected) {
    Load("Menu", connected);
    var button = Find<UnityEngine.UI.Button>();
    LoadingManager.PLAYING_ONLINE = !connected;
    button.onClick();
    Assert.Equal((connected, connected), (button != null, LoadingManager.PLAYING_ONLINE));
    Engine.Run(0.02f);
    Assert.Equal(2, Scene);
  }

  [Fact]
  public void OfflineWorldMakesOnePlayer() {
    int calls = 0;
    Player.OnInitialized = p => calls++;
    Load(seconds: 0.02f);
    Find<GameManager>().OnInitialize += () => calls++;
    Engine.Run(0.2f);
    var player = Assert.Single(Object.FindObjectsOfType<Player>());
    Assert.Equal((2, player, Vector2.zero, "200/200", "Ada"), (calls, Player.Instance, player.transform.Pos(), Text("HP"), Text("Name")));
  }

  [Fact]
  public void OnlinePlayerSpawnsOnceUntilItLeaves() {
    var player = Load(online: true);
    var runner = Find<NetworkRunner>();
    runner.Join(new PlayerRef(2));
    Assert.Same(player, Assert.Single(Object.FindObjectsOfType<Player>()));
    Assert.Equal(("TestRoom", 2, "Ada"), (runner.Args.SessionName, runner.Args.Scene, Text("Name")));
    runner.Leave(runner.LocalPlayer);
    Assert.True(player == null);
  }

  [Fact]
  public void PlayerNotOursIsLeftAlone() {
    var mine = Load();
    var other = Object.Instantiate(Program.PlayerPrefab, Vector3.zero, Quaternion.identity).GetComponent<Player>();
    other.netObj.HasStateAuthority = false;
    Input("<Mouse>/position", 500, 300);
    Assert.Equal((mine, Vector2.zero, true), (Player.Instance, other.Hand.dir, other.DestroyIfNetObjIsntMine.All(o => o == null)));
  }

  [Fact]
  public void HitsCountOnlyAfterOneAndAHalfSecondsAndNotWhileRolling() {
    var player = Load();
    Hit(50);
    Hit(50);
    Assert.Equal(("150/200", 0f), (Text("HP"), player.Visuals.GetComponent<SpriteRenderer>().color.g));
    Engine.Run(1.6f);
    player.Movement.rolling = true;
    Hit(50);
    player.Movement.rolling = false;
    Hit(50);
    Assert.Equal(100, player.Health.health);
  }

  [Fact]
  public void KnockNeedsBalanceTimesControlAndStrengthRaisesHealth() {
    var player = Load();
    Hit(99);
    Engine.Run(1.6f);
    Hit(100);
    Inventory.GetStat("Strength").Level = Inventory.GetStat("Control").Level = 100;
    Inventory.UpdateStats();
    Engine.Run(1.6f);
    player.Health.HealToFull();
    Hit(100);
    Inventory.GetStat("Strength").Level = Inventory.GetStat("Control").Level = 0;
    Assert.Equal((1.4f, "260/360"), (player.transform.position.y, Text("HP")));
  }

  [Fact]
  public void FreezeHoldsThePlayerForTwoSeconds() {
    var player = Load();
    Hit(1, freeze: true);
    Engine.Run(1.9f);
    player.Movement.Knock(Up, 1);
    Assert.InRange(player.Health.freezeSprite.color.a, 0.01f, 0.69f);
    Engine.Run(0.2f);
    player.Movement.Knock(Up, 1);
    Assert.Equal((0f, 1f), (player.Health.freezeSprite.color.a, player.transform.position.y));
  }

  [Fact]
  public void BurningHitFlashesFourTimes() {
    var sprite = Load().Visuals.GetComponent<SpriteRenderer>();
    Hit(1, burn: true);
    int flashes = 0;
    for (int i = 0; i < 120; i++) {
      Engine.Frame(0.02f);
      flashes += sprite.color.g == 0 ? 1 : 0;
    }
    Assert.Equal(4, flashes);
  }

  [Fact]
  public void DeathRespawnsWithFullHealth() {
    var player = Load();
    Hit(250);
    Assert.True(player.Movement.dead);
    Engine.Run(1.7f);
    Assert.Equal((false, Vector2.zero, "200/200"), (player.Movement.dead, player.transform.Pos(), Text("HP")));
  }

  [Fact]
  public void DamagerHitsThePlayerAwayFromIt() {
    var player = Load();
    Find<Damager>().info.damage = 100;
    player.transform.position = new Vector3(-3, -0.5f, 0);
    Engine.Run(0.1f);
    Assert.Equal((100, -1.9f, Vector2.zero), (player.Health.health, player.transform.position.y, Find<Damager>().info.dir));
  }

  [Fact]
  public void MouseAimsTheHand() {
    var hand = Load().Hand;
    Input("<Mouse>/position", 400, 350);
    Assert.Equal((Up, 1f, 0f), (hand.dir, hand.TmousePos.position.y, hand.angle));
    hand.Rotate();
    Input("<Mouse>/position", 350, 300);
    Assert.Equal(180, hand.transform.eulerAngles.z, 3);
    hand.StopRotating();
    Assert.Equal(0, hand.transform.eulerAngles.z);
  }

  [Fact]
  public void StickAimsFiveUnitsAwayWhenPushedHalfWay() {
    var cursor = Load().Hand.TmousePos;
    Input("<Mouse>/position", 400, 350);
    Input("<Gamepad>/rightStick", 0.4f);
    Assert.Equal(1, cursor.position.y);
    Input("<Gamepad>/rightStick", 0, -0.6f);
    Input("<Gamepad>/rightStick", 0);
    Assert.Equal(-5, cursor.position.y, 3);
  }

  [Fact]
  public void ScrollZoomsBetweenLimits() {
    var lens = Load().Hand.vcam.m_Lens;
    Input("<Mouse>/scroll/y", 100);
    Input("<Mouse>/scroll/y", 0);
    Engine.Run(2);
    Assert.Equal(4, lens.OrthographicSize, 3);
    Input("<Mouse>/scroll/y", -1000);
    Input("<Mouse>/scroll/y", 0);
    Engine.Run(2);
    Assert.Equal(9, lens.OrthographicSize, 3);
  }

  [Fact]
  public void HandHidesWhileSwimmingOrInTheVoid() {
    var player = Load();
    var held = player.Hand.transform.GetChild(0).gameObject;
    var dir = player.Hand.dir;
    player.StateManager.swimming = true;
    Input("<Mouse>/position", 450, 300);
    Assert.Equal((false, dir), (held.activeSelf, player.Hand.dir));
    player.StateManager.swimming = false;
    player.Movement.inVoid = true;
    Engine.Run(0.1f);
    Assert.Equal((false, new Vector2(1, 0)), (held.activeSelf, player.Hand.dir));
  }

  [Fact]
  public void InteractOpensTheClosestChestOnly() {
    var player = Load();
    var chest = Find<Chest>();
    var far = new GameObject("Far").AddComponent<Chest>();
    far.gameObject.AddComponent<Collider2D>().transform.position = new Vector3(3.4f, 0, 0);
    far.items.Add(chest.items[0]);
    Input("<Keyboard>/e", 1);
    Input("<Keyboard>/e", 0);
    player.transform.position = new Vector3(1.5f, 0, 0);
    Engine.Run(0.6f);
    var interaction = Find<PlayerInteraction>();
    Assert.Equal((2, 1, new Vector3(3, 1, 0)), (chest.items.Count, System.MathF.Round(interaction.promptGroup.alpha, 2), interaction.prompt.position));
    Input("<Keyboard>/e", 1);
    Input("<Keyboard>/e", 0);
    Assert.Equal((0, 1), (chest.items.Count, far.items.Count));
    player.transform.position = Vector3.zero;
    Engine.Run(0.6f);
    Assert.Equal(0, interaction.promptGroup.alpha, 2);
  }

  [Fact]
  public void ChestItemsJumpThenArePickedUp() {
    var player = Load();
    var chest = Find<Chest>();
    var coin = chest.items[0].item;
    Inventory.slots.Clear();
    chest.Interact(null);
    chest.Interact(null);
    var items = Object.FindObjectsOfType<ItemScript>();
    Assert.Equal((2, coin.sprite, false), (items.Length, items[0].sr.sprite, items[0].GetComponent<Collider2D>().enabled));
    Engine.Run(0.6f);
    var loose = Object.Instantiate(chest.itemPrefab, chest.transform.position, Quaternion.identity).GetComponent<ItemScript>();
    loose.item = coin;
    loose.amount = 1;
    player.transform.position = chest.transform.position;
    Engine.Run(0.1f);
    Assert.InRange(items[0].transform.localScale.x, 0.01f, 0.99f);
    Engine.Run(0.2f);
    Assert.Equal((true, coin, 5), (items[1] == null && loose == null, Assert.Single(Inventory.slots).item, Inventory.slots[0].amount));
  }

  [Fact]
  public void ItemSlotShowsItemOrEmpty() {
    var slot = new GameObject("Slot");
    slot.AddComponent<UnityEngine.UI.Image>();
    var icon = new GameObject("Icon").AddComponent<UnityEngine.UI.Image>();
    var amount = new GameObject("Amount").AddComponent<TMPro.TextMeshProUGUI>();
    icon.transform.parent = amount.transform.parent = slot.transform;
    var script = slot.AddComponent<ItemSlotScript>();
    var sprite = new Sprite();
    script.UpdateSlot(new ItemSlot(new ItemObj { sprite = sprite }, 3));
    Assert.Equal((sprite, "3"), (icon.sprite, amount.text));
    script.UpdateSlot(null);
    Assert.Equal(("Empty", ""), (icon.sprite.name, amount.text));
    int calls = 0;
    script.Click();
    script.click = script.hover = script.stophover = () => calls++;
    script.Click();
    script.Hover();
    script.StopHover();
    Assert.Equal(3, calls);
  }

  [Fact]
  public void LineRunsThroughThePointsAfterIt() {
    Load();
    Assert.Equal(new[] { new Vector3(0, -4, 0), new Vector3(2, -3, 0), new Vector3(4, -4, 0) }, Find<LineRenderer>().positions);
  }

  [Fact]
  public void VoidOffsetFollowsTheCamera() {
    Load();
    Camera.main.transform.position = new Vector3(20, -40, -10);
    Engine.Run(0.1f);
    Assert.Equal(-2, Program.VoidMat.vectors["_VoidOffset"].y, 3);
  }
}
