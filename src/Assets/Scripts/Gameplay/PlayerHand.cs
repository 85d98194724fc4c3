/*
 * Aims the player's hand at a screen position and drives camera zoom from the scroll wheel. Init
 * subscribes to mouse, controller and scroll input and stores the aim point in screen space.
 * Update runs only on the peer with state authority after Init, eases the camera size toward zoom,
 * turns the aim point into a world direction and, while rotate is set, turns the hand to face it.
 * Rotate and StopRotating switch that rotation on and off.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Fusion;

public class PlayerHand : MonoBehaviour {
  public ItemObj heldItem;
  public CinemachineVirtualCamera vcam;
  
  InputMaster input;
  SpriteRenderer sr;
  Animator anim;
  Player player;
  PlayerStateManager psm;
  PlayerMovement movement;
  Transform child;
  public Transform TmousePos;
  bool initialized;
  NetworkObject net;
  Vector2 aim;

  [DisplayWithoutEdit] public float angle;
  [DisplayWithoutEdit] public float scroll;
  [DisplayWithoutEdit] public Vector2 dir; 

  void Start() {
    net = transform.parent.GetComponentInParent<NetworkObject>();
  }

  public void Init(Player _player) {
    input = InputManager.Input;
    input.Player.AimMouse.performed += ctx => aim = ctx.ReadValue<Vector2>();
    input.Player.AimController.performed += ctx => {
      var v = ctx.ReadValue<Vector2>();
      // Stick input under 0.5 magnitude keeps the previous aim. Otherwise the aim becomes the
      // screen point five units from the hand along the stick.
      if (v.magnitude < 0.5f) return;
      aim = Camera.main.WorldToScreenPoint(transform.Pos() + (v.normalized * 5));
    };
    input.Player.Scroll.started += ctx => scroll = ctx.ReadValue<float>();
    input.Player.Scroll.canceled += ctx => scroll = 0;

    zoom = vcam.m_Lens.OrthographicSize;
    sr = GetComponentInChildren<SpriteRenderer>();
    anim = GetComponentInChildren<Animator>();
    player = _player;
    psm = player.StateManager;
    movement = player.Movement;
    child = transform.GetChild(0);
    initialized = true;
  }

  public Vector3 DIR => dir;

  public float minZoom = 4;
  public float maxZoom = 9;

  void Update() {
    if (!net.HasStateAuthority) return;
    if (!initialized) return;

    // A scroll of 120 lowers zoom by 1.2 before the clamp to minZoom..maxZoom. The lens size then
    // closes 5*deltaTime of the remaining gap each frame.
    zoom -= scroll * 0.01f;
    zoom = Mathf.Clamp(zoom, minZoom, maxZoom);
    vcam.m_Lens.OrthographicSize = Mathf.Lerp(vcam.m_Lens.OrthographicSize, zoom, 5 * Time.deltaTime);
    // The hand's first child is hidden while swimming or in the void.
    child.gameObject.SetActive(!psm.swimming && !movement.inVoid);

    Vector2 mousePosition = Camera.main.ScreenToWorldPoint(aim);
    TmousePos.position = mousePosition;

    // While swimming, dir and angle keep their last values.
    if (psm.swimming) return;

    mousePosition.x -= transform.position.x; 
    mousePosition.y -= transform.position.y; 
    dir = mousePosition.normalized;

    if(!rotate) return;
    angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg; 
    transform.eulerAngles = new Vector3(0, 0, angle);
  }

  float zoom;
  public bool rotate;
  public void StopRotating() {
    rotate = false;
    transform.eulerAngles = Vector3.zero;
  }

  /// <summary>
  /// Rotate repeats Update's aim maths at once, so the hand faces the aim point on the same call
  /// rather than on the next frame.
  /// </summary>
  public void Rotate() {
    rotate = true;
    Vector2 mousePosition = Camera.main.ScreenToWorldPoint(aim);
    TmousePos.position = mousePosition;

    mousePosition.x -= transform.position.x; 
    mousePosition.y -= transform.position.y; 
    dir = mousePosition.normalized;
    angle = Mathf.Atan2(mousePosition.y, mousePosition.x) * Mathf.Rad2Deg; 
    transform.eulerAngles = new Vector3(0, 0, angle);
  }
}
