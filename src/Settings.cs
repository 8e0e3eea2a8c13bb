/*
 * Settings panel that keeps five choices in PlayerPrefs: dice colour, player colour, dice mode,
 * sound effects and music. Each button writes its value, then calls the matching SetX method. That
 * method re-enables every button in the group and disables only the one at the stored index, so
 * the greyed-out button marks the current choice. Start runs all five so the panel opens matching
 * the saved values. Done leads to Choose Opponent and Escape to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public GameObject _goMainMenu;
    public GameObject _goChooseOpponent;

    /// <summary>
    /// These arrays are indexed by stored preference values. Each must hold at least as many
    /// entries as its SetX loop counts: 7 dice colours, 4 player colours, and 2 each for dice mode,
    /// sfx and music.
    /// </summary>
    public GameObject[] _goDiceColor;
    public GameObject[] _goPlayerColor;
    public GameObject[] _goDiceMode;
    public GameObject[] _goSfx;
    public GameObject[] _goMusic;


    // Use this for initialization
    void Start()
    {
        SetDiceColor();
        SetHomeColor();
        SetDiceMode();
        SetMusic();
        SetSfx();
    }

    public void OnBtnClick(GameObject goBtn)
    {
        SoundHandler.Instance.PlayClick();
        if (goBtn.name == "Done")
        {
            _goChooseOpponent.SetActive(true);
            gameObject.SetActive(false);
        }
        else if (goBtn.name == "DiceColor (1)")
        {
            PlayerPrefs.SetInt("DiceColor", 0);
            SetDiceColor();
        }
        else if (goBtn.name == "DiceColor (2)")
        {
            PlayerPrefs.SetInt("DiceColor", 1);
            SetDiceColor();
        }
        else if (goBtn.name == "DiceColor (3)")
        {
            PlayerPrefs.SetInt("DiceColor", 2);
            SetDiceColor();
        }
        else if (goBtn.name == "DiceColor (4)")
        {
            PlayerPrefs.SetInt("DiceColor", 3);
            SetDiceColor();
        }
        else if (goBtn.name == "DiceColor (5)")
        {
            PlayerPrefs.SetInt("DiceColor", 4);
            SetDiceColor();
        }
        else if (goBtn.name == "DiceColor (6)")
        {
            PlayerPrefs.SetInt("DiceColor", 5);
            SetDiceColor();
        }
        else if (goBtn.name == "DiceColor (7)")
        {
            PlayerPrefs.SetInt("DiceColor", 6);
            SetDiceColor();
        }
        else if (goBtn.name == "HomeColor1")
        {
            PlayerPrefs.SetInt("PlayerColor", 0);
            SetHomeColor();
        }
        else if (goBtn.name == "HomeColor2")
        {
            PlayerPrefs.SetInt("PlayerColor", 1);
            SetHomeColor();
        }
        else if (goBtn.name == "HomeColor3")
        {
            PlayerPrefs.SetInt("PlayerColor", 2);
            SetHomeColor();
        }
        else if (goBtn.name == "HomeColor4")
        {
            PlayerPrefs.SetInt("PlayerColor", 3);
            SetHomeColor();
        }
        else if (goBtn.name == "DiceOption1")
        {
            PlayerPrefs.SetInt("DiceMode", 1);
            SetDiceMode();
        }
        else if (goBtn.name == "DiceOption2")
        {
            PlayerPrefs.SetInt("DiceMode", 2);
            SetDiceMode();
        }
        else if (goBtn.name == "SfxOn")
        {
            PlayerPrefs.SetInt("Sfx", 1);
            SetSfx();
        }
        else if (goBtn.name == "SfxOff")
        {
            PlayerPrefs.SetInt("Sfx", 0);
            SetSfx();
        }
        else if (goBtn.name == "MusicOn")
        {
            // MusicOn stores 0 and calls PlayBGM(false), which unmutes the music source. MusicOff
            // stores 1 and mutes it, matching SelfAd, which mutes on start when Music is 1.
            PlayerPrefs.SetInt("Music", 0);
            SetMusic();
            SoundHandler.Instance.PlayBGM(false);
        }
        else if (goBtn.name == "MusicOff")
        {
            PlayerPrefs.SetInt("Music", 1);
            SetMusic();
            SoundHandler.Instance.PlayBGM(true);
        }
    }

    void SetDiceColor()
    {
        for (int iBtn = 0; iBtn < 7; iBtn++)
        {
            _goDiceColor[iBtn].GetComponent<Button>().interactable = true;
        }
        // A stored value past the array end, such as a DiceColor of 7, throws
        // IndexOutOfRangeException here after every button has already been re-enabled.
        _goDiceColor[PlayerPrefs.GetInt("DiceColor")].GetComponent<Button>().interactable = false;
    }

    void SetHomeColor()
    {
        for (int iBtn = 0; iBtn < 4; iBtn++)
        {
            _goPlayerColor[iBtn].GetComponent<Button>().interactable = true;
        }
        _goPlayerColor[PlayerPrefs.GetInt("PlayerColor")].GetComponent<Button>().interactable = false;
    }

    void SetDiceMode()
    {
        for (int iBtn = 0; iBtn < 2; iBtn++)
        {
            _goDiceMode[iBtn].GetComponent<Button>().interactable = true;
        }
        // DiceMode is stored as 1 or 2, so one is subtracted to reach the index: DiceMode 2
        // disables _goDiceMode[1].
        _goDiceMode[PlayerPrefs.GetInt("DiceMode")-1].GetComponent<Button>().interactable = false;
    }

    void SetSfx()
    {
        for (int iBtn = 0; iBtn < 2; iBtn++)
        {
            _goSfx[iBtn].GetComponent<Button>().interactable = true;
        }
        // Sfx and Music are only ever set to 0 or 1 and index the array directly, so a stored 1
        // disables the second button.
        _goSfx[PlayerPrefs.GetInt("Sfx")].GetComponent<Button>().interactable = false;
    }

    void SetMusic()
    {
        for (int iBtn = 0; iBtn < 2; iBtn++)
        {
            _goMusic[iBtn].GetComponent<Button>().interactable = true;
        }
        _goMusic[PlayerPrefs.GetInt("Music")].GetComponent<Button>().interactable = false;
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
