/*
 * Switches the game's UI panels for pausing, winning, losing and driving, and shows timed and
 * floating text messages. Start records the centre message label's starting position. ShowMessage
 * resets the label there, and while effect is set, Update drifts the label upward until
 * ShowHideMessage hides it after 2 seconds. Floating messages are built from a prefab under hud.
 * Pause, EnterToCar and ExitFromCar choose between the on-foot controls and the car controls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
	public GameObject inGameGUI;
	public GameObject CarTiltControls;
	public GameObject pauseGUI;
	public GameObject gameOverGUI;
	public Transform hud;
	public GameObject messages;
	public GameObject restartBtn;
	public GameObject useBtn;
	public GameObject carEnterBtn;
	public GameObject floatingMessages;

	private bool effect;
	private Vector3 tmpMessagesPos;

    void Start()
    {
		tmpMessagesPos = messages.GetComponent<RectTransform> ().localPosition;
    }

	void Update () {
		// Drifts up 100 units per second; effect is cleared by ShowHideMessage when the message
		// hides.
		if (effect) {
			messages.GetComponent<RectTransform> ().localPosition = new Vector3 (messages.GetComponent<RectTransform> ().localPosition.x, messages.GetComponent<RectTransform> ().localPosition.y + Time.deltaTime * 100f, 
			                                                                               messages.GetComponent<RectTransform> ().localPosition.z);
		}
	}

	public void Pause(bool pause)
    {
		// Hides whichever control set matches GameController's playerInCar, so this component must
		// sit on the same object as GameController.
		if (GetComponent<GameController> ().playerInCar)
						CarTiltControls.SetActive (!pause);
		else
			inGameGUI.SetActive (!pause);
		pauseGUI.SetActive (pause);
    }

	public void PlayerWin()
	{
		messages.GetComponent<Text> ().text = "MISSION COMPLETE !";
		messages.SetActive (true);
		gameOverGUI.SetActive (true);
		// The restart button is hidden on a win and shown on a loss.
		restartBtn.SetActive (false);
		
		inGameGUI.SetActive (false);


	}
	public void PlayerLose()
	{
		messages.GetComponent<Text> ().text = "YOU DIE !";
		messages.SetActive (true);
		gameOverGUI.SetActive (true);
		restartBtn.SetActive (true);
		inGameGUI.SetActive (false);
	}

	public void ShowEnterExitCarBtn(bool show)
	{
		useBtn.SetActive (!show);
		carEnterBtn.SetActive (show);
	}

	public void ShowMessage(string msg, bool _effect)
	{
		effect = _effect;
		// Each call restarts the 2-second timer, so an earlier timer can't hide a newer message.
		StopCoroutine ("ShowHideMessage");
		messages.GetComponent<RectTransform> ().localPosition = tmpMessagesPos;
		StartCoroutine ("ShowHideMessage", msg);
	}
	public void ShowFloatingMessage(string msg)
	{
		GameObject go = (GameObject)Instantiate (floatingMessages, Vector3.zero, Quaternion.identity);
		// SetParent keeps the world position, but FloatingMessages resets its local position to
		// zero in its own Start.
		go.transform.SetParent (hud);
		go.GetComponent<Text> ().text = msg;
	}

	IEnumerator ShowHideMessage(string msg)
	{
		messages.SetActive (true);
		messages.GetComponent<Text> ().text = msg;
		yield return new WaitForSeconds (2f);
		messages.SetActive (false);
		effect = false;
		// Puts the label back at its recorded spot, so the next message starts there even when no
		// drift was used.
		messages.GetComponent<RectTransform> ().localPosition = tmpMessagesPos;
	}

	public void EnterToCar()
	{
		inGameGUI.SetActive (false);
		CarTiltControls.SetActive (true);
	}



	public void ExitFromCar()
	{
		inGameGUI.SetActive (true);
		CarTiltControls.SetActive (false);
	}
}
