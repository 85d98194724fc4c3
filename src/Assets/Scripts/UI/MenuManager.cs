/*
 * Loads the World scene, online only when LoadingManager reports a connection; otherwise the
 * online button is destroyed and play continues offline.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    //References
    public Button playOnline;

    public void PlayOnline()
    {
        if (LoadingManager.CONNECTED)
        {
            LoadingManager.PLAYING_ONLINE = true;
        }
        else
        {
            Destroy(playOnline.gameObject);
            LoadingManager.PLAYING_ONLINE = false;
        }
        SceneManager.LoadScene("World");
    }
}
