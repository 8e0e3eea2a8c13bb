using UnityEngine;

// A seat on the board: its four tokens, its dice holder and its route of 53 tiles.
public class Player : MonoBehaviour {

	public int miPlayerNo;
	public GameObject _goDiceHolder;
	public GameObject[] _goToken = new GameObject[4];
	// Route tile 0 is the seat's start tile, 0 to 46 lie on the shared ring, 47 to 51 on its own
	// home column and 52 is home.
	public GameObject[] _goRouteTile = new GameObject[53];

	bool mbIsInGame;
	bool mbIsAIPlayer;

	void Awake()
	{
		for (int i = 0; i < 4; i++) 
		{
			GetToken (i).GetComponent<Token> ().TokenNo = i;
			GetToken (i).GetComponent<Token> ().TokenOfPlayerNo = miPlayerNo;
		}
	}

	public bool IsInGame
	{
		get { return mbIsInGame; }
		set { mbIsInGame = value; }
	}

	public bool IsAIPlayer
	{
		get { return mbIsAIPlayer; }
		set { mbIsAIPlayer = value; }
	}

	public GameObject GetToken(int iTokenNo)
	{
		return _goToken [iTokenNo];
	}

	public void SetDiceHolder(bool bVal)
	{
		_goDiceHolder.SetActive (bVal);
		// The tap hint shows again with the holder.
		if (bVal)
			_goDiceHolder.transform.GetChild (0).gameObject.SetActive (true);
	}

	public void SetTokenCanBeMoved(bool bVal)
	{
		for (int i = 0; i < 4; i++) 
		{
			GetToken (i).GetComponent<Token> ().TokenCanBeMoved = bVal;
			if (!bVal)
				GetToken (i).GetComponent<Token> ().BlinkToken (false);
		}
	}

	// A token that may be moved can: off the board only with a six, on the board only up to home.
	bool CanMove(Token token, int iDiceValue)
	{
		if (!token.TokenCanBeMoved)
			return false;
		if (token.PlayerBoardTileNo == -1)
			return iDiceValue == 6;
		return token.PlayerBoardTileNo + iDiceValue <= 52;
	}

	// Tells whether any token could move by iDiceValue; it changes nothing.
	public bool CheckDiceRoll(int iDiceValue, int iPlayerNo)
	{
		for (int i = 0; i < 4; i++) 
		{
			if (CanMove (GetToken (i).GetComponent<Token> (), iDiceValue))
				return true;
		}
		return false;
	}

	// After a throw only the tokens that can move by it stay movable and blink. With none the
	// throw passes; a computer seat plays one of them itself, the human taps one.
	public void CheckTokenCanBeMoved(int iDiceValue, int iPlayerNo)
	{
		bool bAnyToken = false;
		for (int i = 0; i < 4; i++) 
		{
			Token token = GetToken (i).GetComponent<Token> ();
			token.TokenCanBeMoved = CanMove (token, iDiceValue);
			token.BlinkToken (token.TokenCanBeMoved);
			bAnyToken |= token.TokenCanBeMoved;
		}

		if (!bAnyToken)
			GameObject.Find ("PlayerManager(Clone)").GetComponent<PlayerManager> ().OnMoveCompleted ();
		else if (IsAIPlayer)
			Invoke ("PlayAIToken", 0.5f);
		else
			PlayerManager.mbIsPlayerCanBeMoved = true;
	}

	void PlayAIToken()
	{
		int iFirst = Random.Range (0, 4);
		for (int i = 0; i < 4; i++) 
		{
			Token token = GetToken ((iFirst + i) % 4).GetComponent<Token> ();
			if (token.TokenCanBeMoved)
			{
				token.OnTokenChoosed ();
				return;
			}
		}
	}

	public void MoveToken(int iFromTileNo, int iTileCount, int iTokenNo, int iToTileNo)
	{
		Token token = GetToken (iTokenNo).GetComponent<Token> ();
		token.CurrentBoardTile = _goRouteTile [iToTileNo];
		// Each seat stands a little aside on a tile, so that tokens of different seats sharing it
		// can each be tapped.
		token.transform.position = _goRouteTile [iToTileNo].transform.position + new Vector3 (0.2f * (miPlayerNo - 1), 0.0f, 0.0f);
		SoundHandler.Instance.PlayTokenMove ();

		for (int i = 0; i < 4; i++) 
		{
			int iTileNo = GetToken (i).GetComponent<Token> ().PlayerBoardTileNo;
			int iCount = 0;
			for (int j = 0; j < 4; j++) 
			{
				if (iTileNo != -1 && GetToken (j).GetComponent<Token> ().PlayerBoardTileNo == iTileNo)
					iCount++;
			}
			GetToken (i).GetComponent<Token> ().SetTokenCountText (iCount);
		}
	}

	public void OnResumeGame(int iTokenNo, int iTileCount)
	{
		GetToken (iTokenNo).GetComponent<Token> ().MoveToken (iTileCount, iTokenNo, true);
	}

	public void CheckGameCompletion()
	{
		for (int i = 0; i < 4; i++) 
		{
			if (GetToken (i).GetComponent<Token> ().PlayerBoardTileNo != 52)
				return;
		}
		GameObject.Find ("GameplayHandler(Clone)").GetComponent<GameplayHandler> ().ShowGameOver (gameObject.name);
	}
}
