// The host's part (Unity's): scenes, the player prefab, frames; typed lines are the devices.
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

  /// <summary>
  /// The first pass has an empty line, so it only runs two seconds. After that, each typed line is
  /// either "click" or a control name followed by its numbers. Input ends when ReadLine gives null.
  /// </summary>
  public static void Main(string[] args) {
    Register();
    SceneManager.LoadScene(args.Length > 0 ? args[0] : "Loading");
    for (var line = ""; line != null; line = Console.ReadLine()) {
      var words = line.Split(' ');
      if (line == "click" && playOnline != null) playOnline.onClick();
      else if (words.Length > 1) InputSystem.Set(words[0], Array.ConvertAll(words[1..], float.Parse));
      Engine.Run(2);
    }
  }

  /// <summary>
  /// Each builder runs when its scene loads, after the old objects are destroyed. Scene indices
  /// follow this order: Loading 0, Menu 1, World 2.
  /// </summary>
  public static void Register() {
    SceneManager.scenes["Loading"] = () => {
      var loading = Add<LoadingManager>("Loading");
      loading.group = loading.gameObject.AddComponent<CanvasGroup>();
      loading.text = Add<TextMeshProUGUI>("Status", loading.gameObject);
      loading.loadAfter = "Menu";
    };
    SceneManager.scenes["Menu"] = () => {
      var menu = Add<MenuManager>("Menu");
      // Kept static for Main's "click". Once the menu is destroyed, the button compares equal to
      // null, so a "click" is ignored.
      menu.playOnline = playOnline = Add<Button>("Play Online", menu.gameObject);
      playOnline.onClick = menu.PlayOnline;
      Add<TextMeshProUGUI>("Label", playOnline.gameObject).text = "Play Online";
    };
    SceneManager.scenes["World"] = () => {
      Add<Camera>("Main Camera");
      VoidMat = new Material();
      PlayerPrefab = new GameObject("Player") { build = BuildPlayer };
      var gm = Add<GameManager>("GameManager");
      // The prefab fields are private, so they are set by reflection. A renamed field makes
      // GetField return null and this line throw.
      void Set(string field, object value) => typeof(GameManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gm, value);
      Set("playerPrefab", PlayerPrefab);
      Set("networkPlayerPrefab", new NetworkPrefabRef { prefab = PlayerPrefab });
      var hpBar = Add<HealthBarScript>("HP Bar").gameObject;
      hpBar.AddComponent<Image>();
      Add<TextMeshProUGUI>("HP", hpBar);
      Add<DeathEffectManager>("Death Screen").gameObject.AddComponent<CanvasGroup>().alpha = 0;
      var chest = Add<Collider2D>("Chest", null, 3).gameObject.AddComponent<Chest>();
      chest.itemPrefab = new GameObject("Item") { build = BuildItem };
      var coin = new ItemObj { sprite = new Sprite() };
      chest.items = new() { new ItemSlot(coin, 3), new ItemSlot(coin, 1) };
      Add<Collider2D>("Damager", null, -3).gameObject.AddComponent<Damager>().info = new DamageInfo { damage = 50 };
      var line = Add<Transform>("Line", null, 0, -4).gameObject;
      Add<LineRenderer>("Renderer", line).gameObject.AddComponent<LineSetter>();
      // The points sit at (0,0), (2,1) and (4,0) under a line placed at y -4.
      for (int i = 0; i < 3; i++) Add<Transform>("Point", line, i * 2, i % 2);
    };
  }

  static GameObject BuildPlayer() {
    var root = new GameObject("Player");
    Add<SpriteRenderer>("Visuals", root).gameObject.AddComponent<PlayerVisuals>();
    Add<PlayerStateManager>("State", root);
    var health = Add<PlayerHealth>("Health", root);
    health.entity = new EntityData();
    health.burnParticles = Add<ParticleSystem>("Burn", health.gameObject);
    health.freezeParticles = Add<ParticleSystem>("Freeze", health.gameObject);
    health.freezeSprite = Add<SpriteRenderer>("Frozen", health.gameObject);
    var hand = Add<PlayerHand>("Hand", root);
    Add<SpriteRenderer>("Held", hand.gameObject);
    hand.TmousePos = Add<Transform>("Cursor", root);
    hand.vcam = Add<CinemachineVirtualCamera>("Virtual Camera", root);
    var interaction = Add<Collider2D>("Interaction", root).gameObject.AddComponent<PlayerInteraction>();
    interaction.GetComponent<Collider2D>().radius = 1.5f;
    interaction.prompt = (interaction.promptGroup = Add<CanvasGroup>("Prompt", interaction.gameObject)).transform;
    var namer = Add<TextMeshProUGUI>("Name", root).gameObject.AddComponent<PlayerNamer>();
    root.AddComponent<NetworkObject>();
    root.AddComponent<PlayerMovement>();
    root.AddComponent<Rigidbody2D>();
    root.AddComponent<Collider2D>();
    root.AddComponent<PlayerMisc>().voidMat = VoidMat;
    var player = root.AddComponent<Player>();
    player.Namer = namer;
    player.DestroyIfNetObjIsntMine = new() { hand.TmousePos.gameObject, hand.vcam.gameObject, interaction.gameObject };
    return root;
  }

  static GameObject BuildItem() {
    var item = Add<Rigidbody2D>("Item").gameObject;
    item.AddComponent<SpriteRenderer>();
    item.AddComponent<Collider2D>().radius = 0.3f;
    item.AddComponent<ItemScript>();
    return item;
  }

  // A new object with a component (none more for a Transform).
  static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new() {
    var obj = new GameObject(name);
    obj.transform.parent = parent?.transform;
    obj.transform.localPosition = new Vector3(x, y, 0);
    // Every GameObject already starts with a Transform, so asking for one returns that instead of
    // adding a second.
    return typeof(T) == typeof(Transform) ? obj.GetComponent<T>() : obj.AddComponent<T>();
  }
}
