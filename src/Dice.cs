using System.Collections;
using UnityEngine;

// One die: in the colour chosen in Settings it rolls for a moment, settles on a face and reports
// it to the PlayerManager it was put under.
public class Dice : MonoBehaviour {

	public Sprite[] _spriteDiceFace = new Sprite[6];
	public Color[] _colorDice = new Color[7];

	void Start()
	{
		GetComponent<SpriteRenderer> ().color = _colorDice [PlayerPrefs.GetInt ("DiceColor")];
		StartCoroutine (RollDice ());
	}

	IEnumerator RollDice()
	{
		for (int i = 0; i < 5; i++) 
		{
			GetComponent<SpriteRenderer> ().sprite = _spriteDiceFace [i];
			yield return new WaitForSeconds (0.1f);
		}

		int iDiceValue = Random.Range (1, 7);
		GetComponent<SpriteRenderer> ().sprite = _spriteDiceFace [iDiceValue - 1];
		transform.parent.GetComponent<PlayerManager> ().SetDiceValue (iDiceValue);
	}
}
