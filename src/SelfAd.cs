/*
 * Promotional panel. Close, Ad and Escape all bring back the main menu, and Ad also opens an
 * external store page. Start switches the music through SoundHandler when Music is 1.
 */
using UnityEngine;

public class SelfAd : MonoBehaviour
{
    public GameObject _goMainMenu;

    void Start()
    {
       
        
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            // PlayBGM(true) sets the music AudioSource's mute flag to true.
            SoundHandler.Instance.PlayBGM(true);
        }
        
    }

    void Update()
    {
        
    }

    public void OnBtnClick(GameObject goBtn)
    {
        SoundHandler.Instance.PlayClick();
        if (goBtn.name == "Close")
        {
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false);

        }
        else if (goBtn.name == "Ad")
        {
            _goMainMenu.SetActive(true);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.boardgame");
            gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
