/*
 * Tracks whether the player is inside this trigger and swaps the use button for the car-enter
 * button through the GUIController on the MAIN-tagged object.
 */
using UnityEngine;

public class CarEntrance : MonoBehaviour {

	[System.NonSerialized]
	public bool onTriggerEnter;

	private GUIController guiCtrl;

	void Awake()
	{
		guiCtrl = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GUIController> ();
	}

	void OnTriggerEnter (Collider other)
     {
        if (other.gameObject.tag == "Player")
        {
			onTriggerEnter = true;
			guiCtrl.ShowEnterExitCarBtn(onTriggerEnter);
        }
     }

    void OnTriggerExit (Collider other)
     {
        if (other.gameObject.tag == "Player")
        {
			onTriggerEnter = false;
			guiCtrl.ShowEnterExitCarBtn(onTriggerEnter);
        }
     }

	/// <summary>
	/// Pushes the stored trigger state to the buttons without waiting for a new trigger event.
	/// </summary>
	public void GetOnTriggerState()
     {
        guiCtrl.ShowEnterExitCarBtn(onTriggerEnter);
     }

}
