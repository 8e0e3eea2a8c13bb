using UnityEngine;

public class GameplayHandler : MonoBehaviour
{
    public GameObject _goBoardManager;
    public GameObject _goPlayerManager;
    public GameObject _goGameOver;
    public GameObject _goGameplayHUD;

    GameObject mgoBoardManager;
    GameObject mgoPlayerManager;

    void Start()
    {
    }

    /// <summary>
    /// The board comes first, so that PlayerManager finds "BoardManager(Clone)" when it starts.
    /// </summary>
    public void LoadGameplay()
    {
        mgoBoardManager = (GameObject)Instantiate(_goBoardManager);
        mgoPlayerManager = (GameObject)Instantiate(_goPlayerManager);
    }

    public void UnloadGameplay()
    {
        Destroy(mgoBoardManager);
        Destroy(mgoPlayerManager);
    }

    /// <summary>
    /// The first seat home wins: while the GameOver screen shows, a later finisher leaves it as it is.
    /// </summary>
    public void ShowGameOver(string strPlayerName)
    {
        if (_goGameOver.activeSelf)
            return;
        _goGameOver.GetComponent<GameOver>().SetPlayerWonText(strPlayerName);
        _goGameOver.SetActive(true);
        _goGameplayHUD.SetActive(false);
    }
}
