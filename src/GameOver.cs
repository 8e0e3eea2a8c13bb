/*
 * Drives the game-over panel: SetPlayerWonText shows the winner. Restart, Menu and Escape each
 * clear IsResume and unload the current game through the cloned GameplayHandler. Restart reloads
 * play a tenth of a second later, while Menu and Escape return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
    
public class GameOver : MonoBehaviour
{
    public GameObject _goMainMenu;
    public GameObject _goGameplayHUD;

    public GameObject _goGameOverText;

    void Start()
    {
        
    }

    public void SetPlayerWonText(string strVal)
    {
        // A fixed suffix is appended, so passing "Blue" shows "Blue won the game".
        _goGameOverText.GetComponent<Text>().text = strVal + " won the game";
    }

    public void OnBtnClick(GameObject goBtn)
    {
        SoundHandler.Instance.PlayClick();
        if (goBtn.name == "Restart")
        {
            PlayerPrefs.SetInt("IsResume", 0);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().UnloadGameplay();
            _goGameplayHUD.SetActive(true);
            gameObject.SetActive(false);
            // The reload is deferred with Invoke so it runs on a later frame, not in the same call
            // as UnloadGameplay.
            Invoke("LoadGameplay", 0.1f);
        }
        else if (goBtn.name == "Menu")
        {
            PlayerPrefs.SetInt("IsResume", 0);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().UnloadGameplay();
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false); 
        }
    }

    void LoadGameplay()
    {
        GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().LoadGameplay();
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlayerPrefs.SetInt("IsResume", 0);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().UnloadGameplay();
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false); 

        }
    }
}
