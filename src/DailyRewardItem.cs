/*
 * Displays one daily reward: an image resized to its native size, a tint, and an amount shown as
 * digits or as a localized word.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class DailyRewardItem : MonoBehaviour
{
	public Image myCardImage;
	public Text amountText;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ChangeImage (Sprite s)
	{
		myCardImage.sprite = s;
		myCardImage.SetNativeSize ();
	}

	public void ChangeColor (Color c)
	{
		myCardImage.color = c;
	}

	/// <summary>
	/// With isNumber false, 1 to 10 become the uppercased localized word, so 3 shows the "mThree"
	/// text in capitals; 0, negatives and 11 or more still show digits, e.g. 12 gives "12".
	/// </summary>
	public void ChangeAmountText (int amount, bool isNumber = true)
	{
		if (isNumber) {
			amountText.text = amount.ToString ();
		} else {
			switch (amount) {
			case 1:
				amountText.text = ScriptLocalization.Get ("mOne").ToUpper ();
				break;
			case 2:
				amountText.text = ScriptLocalization.Get ("mTwo").ToUpper ();
				break;
			case 3:
				amountText.text = ScriptLocalization.Get ("mThree").ToUpper ();
				break;
			case 4:
				amountText.text = ScriptLocalization.Get ("mFour").ToUpper ();
				break;
			case 5:
				amountText.text = ScriptLocalization.Get ("mFive").ToUpper ();
				break;
			case 6:
				amountText.text = ScriptLocalization.Get ("mSix").ToUpper ();
				break;
			case 7:
				amountText.text = ScriptLocalization.Get ("mSeven").ToUpper ();
				break;
			case 8:
				amountText.text = ScriptLocalization.Get ("mEight").ToUpper ();
				break;
			case 9:
				amountText.text = ScriptLocalization.Get ("mNine").ToUpper ();
				break;
			case 10:
				amountText.text = ScriptLocalization.Get ("mTen").ToUpper ();
				break;
			default:
				amountText.text = amount.ToString ();
				break;
			}
		}
	}
}
