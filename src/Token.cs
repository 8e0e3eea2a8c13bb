/*
 * One game piece on the board. A click on a human player's token reads the current dice value and
 * calls MoveToken. This only happens while PlayerManager allows moves and the token is flagged
 * movable. MoveToken updates the tile counter, hands the move to the parent Player and reports
 * completion to PlayerManager. On resume it skips the turn check and the report. BlinkToken
 * flashes a highlight while the token stays movable.
 */
using UnityEngine;
using System.Collections;

public class Token : MonoBehaviour
{
    public GameObject _goTokenCount;
    public GameObject _goBlinkToken;

    int miTokenNo;
    int miNoofTilesTobeMoved;
    int miTokenOfPlayerNo;
    /// <summary>
    /// Position along this player's own path, where -1 is the value Start gives before any move.
    /// </summary>
    public int miPlayerBoardTileNo;
    GameObject mgoCurrentBoardTile;

    GameObject mgoPlayerManager;

    bool mbTokenCanBeMoved;
    bool mbBlink;
    bool mbBlinking;

    // Use this for initialization
    void Start()
    {
        miPlayerBoardTileNo = -1;
        // This cached reference is used by OnMouseDown, OnTokenChoosed and MoveToken, so they
        // depend on Start having run.
        mgoPlayerManager = GameObject.Find("PlayerManager(Clone)");
    }

    public int TokenOfPlayerNo
    {
        set
        {
            miTokenOfPlayerNo = value;
        }
        get
        {
            return miTokenOfPlayerNo;
        }
    }

    public bool TokenCanBeMoved
    {
        set
        {
            mbTokenCanBeMoved = value;
        }
        get
        {
            return mbTokenCanBeMoved;
        }
    }

    public int TokenNo
    {
        set
        {
            miTokenNo = value;
        }
        get
        {
            return miTokenNo;
        }
    }

    public int PlayerBoardTileNo
    {
        set
        {
            miPlayerBoardTileNo = value;
        }
        get
        {
            return miPlayerBoardTileNo;
        }
    }

    public GameObject CurrentBoardTile
    {
        set
        {
            mgoCurrentBoardTile = value;
        }
        get
        {
            return mgoCurrentBoardTile;
        }
    }

    void OnMouseDown()
    {
        // TokenOfPlayerNo is one-based while GetPlayer takes a zero-based index, hence the -1.
        // Tokens of AI players ignore clicks.
        if (!mgoPlayerManager.GetComponent<PlayerManager>().GetPlayer(TokenOfPlayerNo - 1).GetComponent<Player>().IsAIPlayer)
        {
            if (PlayerManager.mbIsPlayerCanBeMoved)
            {
                if (TokenCanBeMoved)
                    OnTokenChoosed();
                
            }
        }
    }

    public void OnTokenChoosed()
    {
        if (!TokenCanBeMoved)
            return;
        int iMoveUnit = mgoPlayerManager.GetComponent<PlayerManager>().GetCurrentPlayerDiceValue();
        // A token still at -1 that gets a six moves one step and lands on tile 0.
        if (miPlayerBoardTileNo == -1 && iMoveUnit == 6)
        {
            iMoveUnit = 1;
        }

        if (iMoveUnit > 0)
        {
            MoveToken(iMoveUnit, miTokenNo);
        }
    }

    public void SetTokenCountText(int iVal)
    {
        if (iVal > 1)
            _goTokenCount.GetComponent<TextMesh>().text = iVal.ToString();
        else
            _goTokenCount.GetComponent<TextMesh>().text = string.Empty;
    }

    public void MoveToken(int iTileCount, int iTokenNo, bool bOnResume = false)
    {
        if (mgoPlayerManager.GetComponent<PlayerManager>().CurrentPlayerNo != miTokenOfPlayerNo && !bOnResume)
            return;
        
        // The step count is kept so ResetPlayerTileNo can undo this move.
        miNoofTilesTobeMoved = iTileCount;

        int iTempTokenTileNo = miPlayerBoardTileNo;
        miPlayerBoardTileNo += miNoofTilesTobeMoved;

        // Only totals below 53 are applied. From tile 50, a roll of 2 reaches 52 and moves. A roll
        // of 3 reaches 53, so ResetPlayerTileNo subtracts the 3 and the token stays on 50.
        if (miPlayerBoardTileNo < 53)
        {
            transform.parent.gameObject.GetComponent<Player>().MoveToken(iTempTokenTileNo, miNoofTilesTobeMoved, iTokenNo, miPlayerBoardTileNo);
            if (!bOnResume)
                mgoPlayerManager.GetComponent<PlayerManager>().OnMoveCompleted();
        }   
        else
            ResetPlayerTileNo();
    }

    public void ResetPlayerTileNo()
    {
        PlayerBoardTileNo -= miNoofTilesTobeMoved;
    }

    public void BlinkToken(bool bVal)
    {
        mbBlink = bVal;
        _goBlinkToken.gameObject.GetComponent<SpriteRenderer>().enabled = bVal;
        // A new BlinkAnim starts on every call; with bVal false it only hides the highlight and
        // ends.
        StartCoroutine("BlinkAnim");
    }

    IEnumerator BlinkAnim()
    {
        if (mbBlink)
        {
            _goBlinkToken.gameObject.GetComponent<SpriteRenderer>().enabled = mbBlinking;
            mbBlinking = !mbBlinking;
            yield return new WaitForSeconds(0.2f);
            // After each 0.2 s step the flashing continues only while TokenCanBeMoved is still
            // true. Clearing that flag therefore hides the sprite and stops the loop.
            mbBlink = TokenCanBeMoved;
            StartCoroutine("BlinkAnim");
        } else
            _goBlinkToken.gameObject.GetComponent<SpriteRenderer>().enabled = false; 
    }
}
