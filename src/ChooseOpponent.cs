/*
 * Runs the opponent-count screen. Buttons named 1Player, 2Player or 3Player store that count under
 * OppnonentNo and show an interstitial. They then start play through the cloned GameplayHandler
 * and swap this panel for the gameplay HUD.
 */
using UnityEngine;

public class ChooseOpponent : MonoBehaviour
{
    public GameObject _goGameplayHUD;

    void Start()
    {
    }

    public void OnBtnClick(GameObject goBtn)
    {
        SoundHandler.Instance.PlayClick();
        // Buttons are told apart only by their GameObject name, so a renamed button only plays the
        // click sound.
        if (goBtn.name == "1Player")
        {
            AdsManager.Instance.ShowInterestitial();
            // The count is stored before LoadGameplay is called, so anything that call reads from
            // this key sees the new value.
            PlayerPrefs.SetInt("OppnonentNo", 1);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().LoadGameplay();
            _goGameplayHUD.SetActive(true);
            gameObject.SetActive(false);

        }
        else if (goBtn.name == "2Player")
        {
            AdsManager.Instance.ShowInterestitial();
            PlayerPrefs.SetInt("OppnonentNo", 2);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().LoadGameplay();
            _goGameplayHUD.SetActive(true);
            gameObject.SetActive(false);
        }
        else if (goBtn.name == "3Player")
        {
            AdsManager.Instance.ShowInterestitial();
            PlayerPrefs.SetInt("OppnonentNo", 3);
            GameObject.Find("GameplayHandler(Clone)").GetComponent<GameplayHandler>().LoadGameplay();
            _goGameplayHUD.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
