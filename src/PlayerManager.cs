/*
 * Runs the turn cycle of a four-seat board game. It reads the human's seat colour, the dice count
 * and the opponent count from PlayerPrefs, then marks which of the four Player objects are in game
 * and which are AI. Each turn runs NextPlayerTurn, then CheckDiceCanBeRolled, then LoadDice and
 * ThrowDice. SetDiceValue, fed one value per die, enables tokens, and OnMoveCompleted either plays
 * the second die or schedules the next turn. The PlayerState field gates throws, and
 * mbSamePlayerAgain decides whether the next turn advances the seat.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// This class handles all Players related stuffs like Roll Dice, Player Turns, etc.
public class PlayerManager : MonoBehaviour {

	public static bool mbIsPlayerCanBeMoved = false;
	public GameObject _goDice;
	/// <summary>
	/// Number of dice per throw, read from prefs; the code handles 1 and 2, and the two-slot arrays
	/// hold at most two.
	/// </summary>
	int miDiceMode;
	/// <summary>
	/// Dice values received since the last throw; ThrowDice resets it and SetDiceValue uses it as
	/// the write slot.
	/// </summary>
	int miDiceValueCount;
	/// <summary>
	/// Which stored die value the current move uses: 0 for the first move, 1 after OnMoveCompleted
	/// in two-dice mode.
	/// </summary>
	int miCurrentDiceValueIndex;
	/// <summary>
	/// Zero-based seat of the human player; one-based seat numbers elsewhere are this plus one.
	/// </summary>
	int miPlayerColor;

	PlayerState mePlayerState;

	GameObject[] mgoPlayerArray = new GameObject[4];
	GameObject[] mgoDice = new GameObject[2];

	int[] miDiceValue = new int[2];
	/// <summary>
	/// One-based seat number, 1 to 4, so array lookups subtract one.
	/// </summary>
	public int miCurrentPlayerNo = 1;
	/// <summary>
	/// When true, the next NextPlayerTurn keeps the same seat instead of advancing; a thrown 6 and
	/// LoadPlayer set it.
	/// </summary>
	bool mbSamePlayerAgain = false;
	// Seats in game met in a row that have no move, every token being home.
	int miNoMovePlayerCount = 0;

	GameObject mgoBoardManager;

	/// <summary>
	/// Seconds since the last interstitial ad.
	/// </summary>
	float mfTime = 0.0f;

	void Start()
	{
		mbSamePlayerAgain = false;
		mgoBoardManager = GameObject.Find ("BoardManager(Clone)");
		InitializeGame ();
		miDiceValueCount = 0;
		miCurrentDiceValueIndex = 0;
		mePlayerState = PlayerState.eReadyToThrow;

		LoadPlayer ();
		SetDiceHolder ();
		ResetTokensToBeMoved ();

		// Resume loading is invoked 0.1 s later, so it runs after this Start has finished setting
		// up players.
		if (PlayerPrefs.GetInt ("IsResume") == 1) {
			Invoke ("OnResumeGame", 0.1f);
		}
	}

	public void InitializeGame()
	{
		miDiceMode = PlayerPrefs.GetInt ("DiceMode");
		miPlayerColor = PlayerPrefs.GetInt ("PlayerColor");

		// Rotates the board a quarter turn per colour index, e.g. colour 2 gives 180 degrees.
		mgoBoardManager.transform.eulerAngles = new Vector3 (0.0f, 0.0f, (miPlayerColor) * 90.0f);

		miCurrentPlayerNo = miPlayerColor + 1;
	}

	public GameObject GetBoardManager()
	{
		return mgoBoardManager;
	}

	void OnResumeGame()
	{
		// Call All the Active Players positions
		this.gameObject.GetComponent<XMLReader> ().LoadFromXml ();
	}

	public void OnResumeGame (int iPlayerNo, int iTokenNo, int iBoardTileNo)
	{
		// iPlayerNo is one-based here, and the tile number is shifted up by one before Player
		// receives it.
		mgoPlayerArray [iPlayerNo - 1].GetComponent<Player> ().OnResumeGame (iTokenNo, iBoardTileNo + 1);
	}

	// Load according to game modes
	void LoadPlayer()
	{
		// Initialize all players
		for (int i = 0; i < 4; i++) 
		{
			mgoPlayerArray[i] = GameObject.Find ("BoardManager(Clone)/Player (" + (i + 1) + ")");
			mgoPlayerArray [i].GetComponent<Player> ().IsInGame = false;

			// Set The player that is In game
			if (i == miPlayerColor) 
			{
				mgoPlayerArray [i].GetComponent<Player> ().IsInGame = true;
				mgoPlayerArray[i].GetComponent<Player>().IsAIPlayer = false;

			} else 
			{
				// Set all AI players
				mgoPlayerArray [i].GetComponent<Player> ().IsAIPlayer = true;
			}
		} // for - end

		// A value outside 1 to 3 leaves only the human seat in game.
		int iOpponentNo = PlayerPrefs.GetInt ("OppnonentNo");

		if (iOpponentNo == 1) 
		{
			// One opponent sits across the board at seat (colour + 2) mod 4, e.g. colour 3 gives
			// 5, which wraps to index 1.
			int iTempPlayerColor = miPlayerColor;
			iTempPlayerColor += 2;
			if (iTempPlayerColor == 4)
				iTempPlayerColor = 0;
			if (iTempPlayerColor == 5)
				iTempPlayerColor = 1;

			mgoPlayerArray [iTempPlayerColor].GetComponent<Player> ().IsInGame = true;
		} 
		else if (iOpponentNo == 2) 
		{
			// Two opponents: every seat joins except (colour + 3) mod 4, the seat just before the
			// human's; e.g. colour 0 leaves out index 3.
			int iTempPlayerColor = miPlayerColor;
			iTempPlayerColor += 3;
			if (iTempPlayerColor == 4)
				iTempPlayerColor = 0;
			if (iTempPlayerColor == 5)
				iTempPlayerColor = 1;
			if (iTempPlayerColor == 6)
				iTempPlayerColor = 2;
			for (int i = 0; i < 4; i++)
				mgoPlayerArray [i].GetComponent<Player> ().IsInGame = true;
			mgoPlayerArray [iTempPlayerColor].GetComponent<Player> ().IsInGame = false;
		} 
		else if (iOpponentNo == 3) 
		{
			// 3 AI Mode
			for (int i = 0; i < 4; i++)
				mgoPlayerArray [i].GetComponent<Player> ().IsInGame = true;
		}

		// Forces NextPlayerTurn to keep the human's seat, so the first turn is the human's.
		mbSamePlayerAgain = true;
		NextPlayerTurn ();
	}

	void Update()
	{
		// Show Interistial AD every 7 Min
		if (mfTime < 420.0f) {
			mfTime += Time.deltaTime;
		} else {
			mfTime = 0.0f;
			AdsManager.Instance.ShowInterestitial ();
		}

		// Space passes the turn only before the throw, so no running throw, move or delayed turn
		// change is left to land on the next seat.
		if (Input.GetKeyDown (KeyCode.Space) && this.PlayerState == PlayerState.eReadyToThrow) {
			NextPlayerTurn ();
		}

		// Touch to Roll Dice
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
			if (hit.collider != null && hit.collider.name == "DiceHolder")
			{
				if (hit.collider.transform.GetChild (0) != null)
					hit.collider.transform.GetChild (0).gameObject.SetActive (false);
				LoadDice (hit.collider.gameObject);
			}
		}
	}

	void LoadDice(GameObject goDiceHolder)
	{
		// Throws are ignored unless the state is eReadyToThrow; switching to eDiceThrown blocks
		// repeat clicks during the two-second shake.
		if(this.PlayerState == PlayerState.eReadyToThrow)
		{
			SoundHandler.Instance.PlayDiceShake ();
			mePlayerState = PlayerState.eDiceThrown;
			iTween.ShakeRotation (goDiceHolder, iTween.Hash ("z", 40, "time", 2f, "easetype", iTween.EaseType.linear));
			StartCoroutine(ThrowDice(goDiceHolder));
		}
	}

	IEnumerator ThrowDice(GameObject goDiceHolder)
	{
		Debug.Log ("Throw Dice");
		// Waits the same 2 s as the shake tween before spawning dice.
		yield return new WaitForSeconds (2.0f);

		SoundHandler.Instance.PlayDiceRoll ();
		miDiceValueCount = 0;
		if (mgoDice [0])
			Destroy (mgoDice[0]);
		if (mgoDice [1])
			Destroy (mgoDice[1]);

		// One die per dice mode, placed on the holder and parented to this object.
		for (int i = 0; i < miDiceMode; i++) 
		{
			mgoDice [i] = (GameObject) Instantiate (_goDice);
			mgoDice [i].transform.position = goDiceHolder.transform.position;
			mgoDice [i].transform.parent = this.transform;
		}
	}

	void SetDiceHolder()
	{
		for (int i = 0; i < 4; i++)
			mgoPlayerArray [i].GetComponent<Player> ().SetDiceHolder (false);

		mgoPlayerArray [miCurrentPlayerNo - 1].GetComponent<Player> ().SetDiceHolder (true);
		this.PlayerState = PlayerState.eReadyToThrow;
	}

	public void NextPlayerTurn()
	{
		// These steps are to make sure that the dice is destroyed
		for (int i = 0; i < 2; i++) 
		{
			if (mgoDice [i] != null) {
				Destroy (mgoDice [i]);
				mgoDice [i] = null;
			}
		}
		miDiceValue[0] = 0;
		miDiceValue[1] = 0;

		// A 6 or the initial setup keeps the seat; otherwise the turn moves on.
		if(!mbSamePlayerAgain)
			miCurrentPlayerNo ++;
		
		mbSamePlayerAgain = false;
		miCurrentDiceValueIndex = 0;
		// Wraps seat 5 back to 1.
		if (miCurrentPlayerNo > 4)
			miCurrentPlayerNo = 1;
		
		SetDiceHolder();
		ResetTokensToBeMoved ();
		CheckDiceCanBeRolled ();
	}

	void ResetTokensToBeMoved()
	{
		for (int i = 0; i < 4; i++)
			mgoPlayerArray [i].GetComponent<Player> ().SetTokenCanBeMoved (false);
	}

	void CheckDiceCanBeRolled()
	{
		if (mgoPlayerArray [miCurrentPlayerNo - 1].GetComponent<Player> ().IsInGame) 
		{
			mgoPlayerArray[miCurrentPlayerNo - 1].GetComponent<Player> ().SetTokenCanBeMoved (true);
			// Tokens are enabled only for this test. A seat counts as able to play if a 6, or
			// failing that a 1, would give some move, and tokens are disabled again afterwards.
			bool isDiceRerollAvailable = mgoPlayerArray[miCurrentPlayerNo - 1].GetComponent<Player> ().CheckDiceRoll(6, miCurrentPlayerNo);

			Debug.Log ("CheckDiceCanBeRolled=1==" + isDiceRerollAvailable);

			if(!isDiceRerollAvailable)
			{
				Debug.Log ("CheckDiceCanBeRolled=2==" + isDiceRerollAvailable);

				isDiceRerollAvailable = mgoPlayerArray [miCurrentPlayerNo - 1].GetComponent<Player> ().CheckDiceRoll(1, miCurrentPlayerNo);
			}

			mgoPlayerArray [miCurrentPlayerNo - 1].GetComponent<Player> ().SetTokenCanBeMoved (false);

			// Of there are no possible tiles then go to the next player
			if(!isDiceRerollAvailable)
			{
				Debug.Log ("CheckDiceCanBeRolled=3==" + isDiceRerollAvailable);

				// Skipping a seat recurses through NextPlayerTurn until a seat can move; once four
				// seats in game in a row could not, none can, and the turns stop here.
				if (++miNoMovePlayerCount < 4)
					NextPlayerTurn();
			}
			else
			{
				// A seat that can play resets the no-move run; AI seats throw at once through
				// their own dice holder.
				miNoMovePlayerCount = 0;
				if(mgoPlayerArray[miCurrentPlayerNo - 1].GetComponent<Player>().IsAIPlayer)
				{
					LoadDice(mgoPlayerArray[miCurrentPlayerNo - 1].GetComponent<Player>()._goDiceHolder);
				}
			}
		}
		else
		{
			// Seats not in game are skipped without counting toward the no-move run.
			NextPlayerTurn ();
		}
	}

	// Only works when the dice finishes rotating
	void SetTokensTobeMoved()
	{
		mgoPlayerArray[miCurrentPlayerNo - 1].GetComponent<Player> ().SetTokenCanBeMoved (true);
		mgoPlayerArray[miCurrentPlayerNo - 1].GetComponent<Player> ().CheckTokenCanBeMoved(GetCurrentPlayerDiceValue(), miCurrentPlayerNo);
	}

	public PlayerState PlayerState
	{
		get { return mePlayerState; }
		set { mePlayerState = value; }
	}

	public int CurrentPlayerNo
	{
		get { return miCurrentPlayerNo; }
		set { miCurrentPlayerNo = value; }
	}

	public GameObject GetPlayer(int iPlayerNo)
	{
		// Zero-based index, unlike the one-based seat numbers used elsewhere.
		return mgoPlayerArray [iPlayerNo];
	}

	public void SetDiceValue(int iDiceValue)
	{
		// A 6 on either die grants the same seat another turn.
		if(iDiceValue == 6)
			mbSamePlayerAgain = true;
		
		miDiceValue [miDiceValueCount] =  iDiceValue;
		// After the second die the pair is sorted descending, e.g. 2 then 5 becomes [5, 2], so the
		// larger value is used first.
		if (miDiceValueCount == 1 && miDiceValue [0] < miDiceValue [1])
		{
			int iTemp = miDiceValue [0];
			miDiceValue [0] = miDiceValue [1];
			miDiceValue [1] = iTemp;
		}

		miDiceValueCount ++;
		// In two-dice mode tokens wait for both values; in one-die mode they are enabled on the
		// single value.
		if (miDiceMode == 2) 
		{
			if (miDiceValueCount == 2)
				SetTokensTobeMoved ();
		} 
		else 
		{
			SetTokensTobeMoved ();
		}
	}

	public void OnMoveCompleted()
	{
		mgoPlayerArray [miCurrentPlayerNo - 1].GetComponent<Player> ().CheckGameCompletion ();
		if (miDiceMode == 2) 
		{
			// After the first die's move, index 1 selects the second value and tokens are
			// re-enabled for it.
			if (miCurrentDiceValueIndex == 0) 
			{
				miCurrentDiceValueIndex ++;
				ResetTokensToBeMoved ();
				SetTokensTobeMoved ();
			} 
			else 
			{
				ResetTokensToBeMoved ();
				this.PlayerState = PlayerState.eMoveCompleted;
				// The next turn follows one second later; eMoveCompleted keeps Space and dice
				// clicks from acting meanwhile.
				Invoke ("NextPlayerTurn", 1.0f);
			}
		} 
		else 
		{
			ResetTokensToBeMoved ();
			this.PlayerState = PlayerState.eMoveCompleted;
			Invoke ("NextPlayerTurn", 1.0f);
		}
	}

	public int GetCurrentPlayerDiceValue()
	{
		// Reads the value chosen by miCurrentDiceValueIndex, which is 0 until the second move of a
		// two-dice turn.
		return miDiceValue [miCurrentDiceValueIndex];
	}
}
