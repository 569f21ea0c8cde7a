/*
 * Keeps the player's money in PlayerPrefs together with an MD5 of its value, and shows it in any
 * attached GUIText or Text. LoadMoney resets the money to zero when the stored hash does not match
 * the stored amount. AddMoney writes both keys together, so they keep matching.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMoney : MonoBehaviour {

	private int money;
	private string clickSound = "coin_bay";

	void Start()
	{
		gameObject.AddComponent<AudioSource>();
		GetComponent<AudioSource> ().clip = Resources.Load (clickSound) as AudioClip;
		GetComponent<AudioSource> ().playOnAwake = false;
		LoadMoney();
	}

	private void LoadMoney()
	{
		string md5sum = null;
		string newSum = null;
		string moneyVerifyField = Utilities.moneyVerifyField;
		if(PlayerPrefs.HasKey("money"))
		{
			money = PlayerPrefs.GetInt("money");
			newSum = Utilities.Md5Sum(money + "");
		}
		if(PlayerPrefs.HasKey(moneyVerifyField))
		{
			md5sum = PlayerPrefs.GetString(moneyVerifyField);
		}
		
		
		// A missing money key skips the check. A stored amount whose hash is missing or different
		// resets to 0; for example, 50 changed to 5000 without rehashing loads as 0.
		if(newSum != null && !newSum.Equals(md5sum))
		{
			money = 0;
			PlayerPrefs.SetInt("money",money);
			PlayerPrefs.SetString(moneyVerifyField, Utilities.Md5Sum(money +""));
		}
		if(GetComponent<GUIText>())
		{
			GetComponent<GUIText>().text = "money : " + money;
		}
		
		if(GetComponent<Text>()) {
			GetComponent<Text>().text = ""+money;
		}
	}

	public int GetMoney()
	{
		return money;
	}

	public void AddMoney(int m, bool sound)
	{
		money += m;
		PlayerPrefs.SetInt("money",money);
		PlayerPrefs.SetString(Utilities.moneyVerifyField,  Utilities.Md5Sum(money +""));
		if(GetComponent<GUIText>())
		{
			GetComponent<GUIText>().text = "money : " + money;
		}
		
		if(GetComponent<Text>()) {
			GetComponent<Text>().text = ""+money;
		}
		// The sound plays through the AudioSource that Start adds, with the clip loaded from
		// Resources.
		if (sound) {
			GetComponent<AudioSource>().Play();
		}
	}
}
