// The host's part (Unity's): registers the scenes and builds the player prefab, loads the first scene
// and runs frames. Typed lines are the devices: "click" presses the Play Online button, and
// "<control path> <numbers>" sets a control. Each on-screen text that changes is printed.
using System;
using System.Reflection;
using Cinemachine;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
  public static GameObject PlayerPrefab;
  public static Material VoidMat;
  static Button playOnline;

  public static void Main(string[] args) {
    TextMeshProUGUI.changed += t => Console.WriteLine(t.name + ": " + t.text);
    Register();
    SceneManager.LoadScene(args.Length > 0 ? args[0] : "Loading");
    Engine.Run(2);
    for (string line; (line = Console.ReadLine()) != null; Engine.Run(2)) {
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (line == "click" && playOnline != null) playOnline.onClick();
      else if (words.Length > 1) InputSystem.Set(words[0], Array.ConvertAll(words[1..], float.Parse));
    }
  }

  public static void Register() {
    SceneManager.scenes["Loading"] = () => {
      var loading = Make("Loading").AddComponent<LoadingManager>();
      loading.group = loading.gameObject.AddComponent<CanvasGroup>();
      loading.text = Make("Status", loading.gameObject).AddComponent<TextMeshProUGUI>();
      loading.loadAfter = "Menu";
    };
    SceneManager.scenes["Menu"] = () => {
      var menu = Make("Menu").AddComponent<MenuManager>();
      menu.playOnline = playOnline = Make("Play Online", menu.gameObject).AddComponent<Button>();
      playOnline.onClick = menu.PlayOnline;
      Make("Label", playOnline.gameObject).AddComponent<TextMeshProUGUI>().text = "Play Online";
    };
    SceneManager.scenes["World"] = () => {
      Make("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
      VoidMat = new Material();
      PlayerPrefab = new GameObject("Player") { build = BuildPlayer };
      var gm = Make("GameManager").AddComponent<GameManager>();
      typeof(GameManager).GetField("playerPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gm, PlayerPrefab);
      typeof(GameManager).GetField("networkPlayerPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gm, new NetworkPrefabRef { prefab = PlayerPrefab });
      var hpBar = Make("HP Bar").AddComponent<HealthBarScript>().gameObject;
      Make("HP", hpBar).AddComponent<TextMeshProUGUI>();
      Make("Fill", hpBar).AddComponent<Image>();
      var deathScreen = Make("Death Screen");
      deathScreen.AddComponent<CanvasGroup>().alpha = 0;
      deathScreen.AddComponent<DeathEffectManager>();
      var chest = Make("Chest", null, 3).AddComponent<Chest>();
      chest.gameObject.AddComponent<Collider2D>();
      chest.itemPrefab = new GameObject("Item") { build = BuildItem };
      chest.items.Add(new ItemSlot(new ItemObj { name = "Coin", sprite = new Sprite() }, 3));
      chest.items.Add(new ItemSlot(new ItemObj { name = "Sword", sprite = new Sprite() }, 1));
      var damager = Make("Damager", null, -3).AddComponent<Damager>();
      damager.gameObject.AddComponent<Collider2D>();
      damager.info.damage = 50;
      var line = Make("Line", null, 0, -4);
      Make("Renderer", line).AddComponent<LineRenderer>().gameObject.AddComponent<LineSetter>();
      for (int i = 0; i < 3; i++) Make("Point", line, i * 2, i % 2);
    };
  }

  static GameObject BuildPlayer() {
    var root = new GameObject("Player");
    Make("Visuals", root).AddComponent<PlayerVisuals>().gameObject.AddComponent<SpriteRenderer>();
    Make("State", root).AddComponent<PlayerStateManager>();
    var health = Make("Health", root).AddComponent<PlayerHealth>();
    health.burnParticles = Make("Burn", health.gameObject).AddComponent<ParticleSystem>();
    health.freezeParticles = Make("Freeze", health.gameObject).AddComponent<ParticleSystem>();
    health.freezeSprite = Make("Frozen", health.gameObject).AddComponent<SpriteRenderer>();
    health.freezeSprite.color = Color.clear;
    var hand = Make("Hand", root).AddComponent<PlayerHand>();
    Make("Held", hand.gameObject).AddComponent<SpriteRenderer>();
    hand.TmousePos = Make("Cursor", root).transform;
    hand.vcam = Make("Virtual Camera", root).AddComponent<CinemachineVirtualCamera>();
    var interaction = Make("Interaction", root).AddComponent<PlayerInteraction>();
    interaction.gameObject.AddComponent<Collider2D>().radius = 1.5f;
    interaction.prompt = Make("Prompt", interaction.gameObject).transform;
    interaction.promptGroup = interaction.prompt.gameObject.AddComponent<CanvasGroup>();
    var namer = Make("Name", root).AddComponent<PlayerNamer>();
    namer.gameObject.AddComponent<TextMeshProUGUI>();
    root.AddComponent<NetworkObject>();
    root.AddComponent<PlayerMovement>();
    root.AddComponent<Rigidbody2D>();
    root.AddComponent<Collider2D>();
    root.AddComponent<PlayerMisc>().voidMat = VoidMat;
    var player = root.AddComponent<Player>();
    player.Namer = namer;
    player.DestroyIfNetObjIsntMine.AddRange(new[] { hand.TmousePos.gameObject, hand.vcam.gameObject, interaction.gameObject });
    return root;
  }

  static GameObject BuildItem() {
    var item = new GameObject("Item");
    Make("Sprite", item).AddComponent<SpriteRenderer>();
    item.AddComponent<Rigidbody2D>();
    item.AddComponent<Collider2D>().radius = 0.3f;
    item.AddComponent<ItemScript>();
    return item;
  }

  static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
    var obj = new GameObject(name);
    obj.transform.parent = parent?.transform;
    obj.transform.localPosition = new Vector3(x, y, z);
    return obj;
  }
}
