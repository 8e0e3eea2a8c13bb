/*
 * Main menu. Start clears IsResume and seeds default settings on the first run. The buttons open
 * Choose Opponent, Settings or Help, or resume a saved game by setting IsResume to 1 before asking
 * GameplayHandler to load. Escape quits the application.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{



    public GameObject _goHelp;
    public GameObject _goGameplayHUD;
    public GameObject _goSettings;
    public GameObject _goChooseOpponent;
    // Use this for initialization
    void Start()
    {
        PlayerPrefs.SetInt("IsResume", 0);
        // GetInt returns 0 for a missing key, so on a fresh install FirstTime reads 0 and the
        // defaults are written once. Later launches keep the stored choices. DiceMode starts at 1
        // because Settings treats it as one-based.
        if (PlayerPrefs.GetInt("FirstTime") != 1)
        {
            PlayerPrefs.SetInt("FirstTime", 1);
            PlayerPrefs.SetInt("DiceColor", 0);
            PlayerPrefs.SetInt("PlayerColor", 0);
            PlayerPrefs.SetInt("DiceMode", 1);
            PlayerPrefs.SetInt("CupOption", 0);
            PlayerPrefs.SetInt("Music", 1);
            PlayerPrefs.SetInt("Sfx", 1);
        }

    }

    public void OnBtnClick(GameObject goBtn)
    {
        SoundHandler.Instance.PlayClick();
        if (goBtn.name == "Start")
        {
            _goChooseOpponent.SetActive(true);
            gameObject.SetActive(false);
        }
        else if (goBtn.name == "Resume")
        {
            AdsManager.Instance.ShowInterestitial();
            // IsResume is set to 1 before LoadGameplay runs; every other path into gameplay leaves
            // it at 0.
            PlayerPrefs.SetInt("IsResume", 1);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().LoadGameplay();
            _goGameplayHUD.SetActive(true);
            gameObject.SetActive(false);
        }
        else if (goBtn.name == "Settings")
        {
            AdsManager.Instance.ShowInterestitial();
            _goSettings.SetActive(true);
            gameObject.SetActive(false);
        }
        else if (goBtn.name == "Help")
        {
            AdsManager.Instance.ShowInterestitial();
            _goHelp.SetActive(true);
            gameObject.SetActive(false);
        }

    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
