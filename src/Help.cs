/*
 * Help panel that plays a click and returns to the main menu on its Back button or on Escape.
 */
using UnityEngine;

public class Help : MonoBehaviour
{
    public GameObject _goMainMenu;

    void Start()
    {
    }

    public void OnBtnClick(GameObject goBtn)
    {
        if (goBtn.name == "Back")
        {
            SoundHandler.Instance.PlayClick();
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false);
        }      
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SoundHandler.Instance.PlayClick();
            _goMainMenu.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
