/*
 * Runs the in-game buttons. New wipes the save file, then restarts play in two Invoke steps:
 * unload after 0.1 s, and load 0.1 s after that. Save writes the board to the file. Home and
 * Escape unload the game and show the main menu. New and Save also spawn a confirmation toast.
 */
using UnityEngine;

public class GameplayHUD : MonoBehaviour
{
    public GameObject _goMainMenu;
    public GameObject _goToast;

    void Start()
    {
    }

    public void OnBtnClick(GameObject goBtn)
    {
        SoundHandler.Instance.PlayClick();
        if (goBtn.name == "New")
        {
            // XMLReader sits on the cloned PlayerManager object. GameObject.Find only returns
            // active objects, so if that object is missing or inactive, this line throws a
            // NullReferenceException.
            GameObject.Find("PlayerManager(Clone)").GetComponent<XMLReader>().ResetXml();
            Invoke("UnloadGame", 0.1f);
            SetToast("New game started");
        }
        else if (goBtn.name == "Save")
        {
            GameObject.Find("PlayerManager(Clone)").GetComponent<XMLReader>().WriteToXml();
            SetToast("Your game is Saved");
        }
        else if (goBtn.name == "Home")
        {
            PlayerPrefs.SetInt("IsResume", 0);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().UnloadGameplay();
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false);
        }


    }

    void UnloadGame()
    {
        GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().UnloadGameplay();
        Invoke("LoadGameplay", 0.1f);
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

    void SetToast(string strVal)
    {
        // Each call makes a new toast object, and the Toast script destroys it itself three
        // seconds later.
        GameObject goToast = (GameObject)Instantiate(_goToast);
        goToast.GetComponent<Toast>().SetToast(strVal);
    }
}
