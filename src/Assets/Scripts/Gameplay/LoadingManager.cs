/*
 * Signs in to LootLocker as a guest at startup, fetches the player name, then fades out and loads
 * the scene named loadAfter. The static fields carry the player id, name and connection flag into
 * later scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LootLocker.Requests;
using TMPro;

public class LoadingManager : MonoBehaviour {
  public TextMeshProUGUI text;
  public CanvasGroup group;

  public string loadAfter;
  
  public static string PLAYER_NAME;
  public static string PLAYER_ID;
  public static bool CONNECTED;
  public static bool PLAYING_ONLINE;

  private void Start() {
    text.text = "Connecting to LootLocker...";
    group.Group(true, 0.15f);
    CONNECTED = false;

    // CONNECTED becomes true only inside this callback, once the guest session reports success.
    LootLockerSDKManager.StartGuestSession(status => {
      if (status.success) {
        CONNECTED = true;
        PLAYER_ID = status.player_identifier;
        
        LootLockerSDKManager.GetPlayerName(OnPlayerNameReceived);
      }
      else text.text = "Loading failed.";
    });
  }

  private void OnPlayerNameReceived(PlayerNameResponse name) {
    // If the name request fails, FinishLoading is never reached and the screen keeps showing the
    // connecting text.
    if (name.success) {
      PLAYER_NAME = name.name;
      FinishLoading();
    }
  }

  private void FinishLoading() {
    text.text = "Done!";
    this.DOAfter(() => group.Group(false, 0.5f, () => SceneManager.LoadSceneAsync(loadAfter)), 0.5f);
  }
}
