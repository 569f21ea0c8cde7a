/*
 * Runs a mission: pausing on Escape, win and loss, enemy kill bookkeeping, and switching the
 * player between walking and driving. Enemies reports the starting count through SetEnemiesCount.
 * Each EnemyDie lowers the count and pays killReward, and reaching zero ends the mission as a win.
 * Game over sets isGameOver, which blocks further pausing; StopTime then freezes time one second
 * later and asks for the mission-end ad. EnterExitCar toggles between the two player states,
 * moving the first-person rig, cameras, car audio and GUI together.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;


public class GameController : MonoBehaviour
{
	public GameObject[] firstPersonElements;
	public GameObject firstPerson;
	public GameObject firstPersonWeapons;
	public GameObject carDriver;//machinery for driving a car
	public GameObject carEntrance;
	public GameObject carCamera;
	public Transform mapCamera;
	public PlayerMoney money;

	public int killReward;

	private bool isPause;
	private GUIController guiCtrl;
	private bool isGameOver;

	private int enemiesCount;

	[HideInInspector]
	public bool playerInCar;

	private int currentWeapon;

	private string loadingLevelName = "loading";
	private string menuLevelName = "menu";
	
	void Start()
	{
		guiCtrl = GetComponent<GUIController> ();
		guiCtrl.Pause(isPause);
	}
	
	void Update () {
		// Pausing is ignored after game over, because toggling pause off would set timeScale back
		// to 1 and unfreeze the ended game.
		if(Input.GetKeyUp(KeyCode.Escape) && !isGameOver)
		{
			SetPause();
		}
	}

	public void OnRestartBtn()
	{
		// timeScale is global and carries across scene loads, so it is reset here; otherwise a
		// restart from a frozen game over would load frozen.
		Time.timeScale = 1;
		Application.LoadLevel (loadingLevelName);
	}

	public void OnContinueBtn()
	{
		SetPause();
	}

	public void OnMenuBtn()
	{
		Time.timeScale = 1;
		Application.LoadLevel (menuLevelName);
	}

	private void SetPause()
	{
		isPause = !isPause;
		guiCtrl.Pause(isPause);
		
		// The pause ad is requested only when entering pause, not when leaving it.
		if(isPause)
		{
			Time.timeScale = 0;
			if(AdsManager.Instance)
			{
				AdsManager.Instance.ShowAds(Location.Pause);
			}


		}
		else
			Time.timeScale = 1;
	}

	private void PlayerDie()
	{
		isGameOver = true;
		guiCtrl.PlayerLose ();
		StartCoroutine ("StopTime");
	}
	IEnumerator StopTime()
	{
		yield return new WaitForSeconds(1);//time before message what you lose
		Time.timeScale = 0;//on camera animation
		if(AdsManager.Instance)
		{
			AdsManager.Instance.ShowAds(Location.MissionEnd);
		}
	}

	private void SetEnemiesCount(int _enemiesCount)
	{
		enemiesCount = _enemiesCount;
	}

	private void EnemyDie()
	{
		enemiesCount--;
		money.AddMoney (killReward, false);
		guiCtrl.ShowFloatingMessage ("+" + killReward);
		// The win fires only on the kill that brings the count to zero, for example on the third
		// EnemyDie when Enemies reported 3.
		if(enemiesCount == 0)
		{
			isGameOver = true;
			guiCtrl.PlayerWin();
			StartCoroutine("StopTime");
		}
	}

    public void EnterExitCar()
    {
        if(playerInCar)
        {
            ExitFromCar(); 
        } 
        else
        {
            EnterToCar();
        }
    }

    private void ExitFromCar()
    {
		// Does nothing unless the player is currently driving and an entrance is assigned.
		if (playerInCar && carEntrance) {
            foreach (GameObject go in firstPersonElements)
            {
                go.SetActive(true);
            }				
			firstPerson.transform.position = carEntrance.transform.position;
			firstPerson.transform.rotation = carEntrance.transform.rotation;
			firstPersonWeapons.GetComponent<PlayerWeapons> ().ShowWeapons (true);

			//выход из машины
			carDriver.GetComponent<CarUserControl> ().StopCar (true);
			// Car sounds are enabled only while driving, so they are silenced here.
			AudioSource[] ass = carDriver.GetComponents<AudioSource> ();
			foreach (AudioSource a in ass) {
				a.enabled = false;
			}
			guiCtrl.ExitFromCar ();
			carCamera.SetActive (false);
			mapCamera.GetComponent<SmoothFollowCSharp> ().target = firstPerson.transform;
			playerInCar = false;
		}
    }

    private void EnterToCar()
    {
		// Entering needs the player to stand in the entrance trigger, as recorded by CarEntrance.
		if (!playerInCar && carEntrance.GetComponent<CarEntrance>().onTriggerEnter) {
			firstPersonWeapons.GetComponent<PlayerWeapons> ().ShowWeapons (false);
			foreach (GameObject go in firstPersonElements) {
				go.SetActive (false);
			}
			// The hidden rig is parked at the world origin while driving; leaving the car moves it
			// back to the entrance.
			firstPerson.transform.position = Vector3.zero;
			//вход в машину
			carDriver.GetComponent<CarUserControl> ().StopCar (false);
			AudioSource[] ass = carDriver.GetComponents<AudioSource> ();
			foreach (AudioSource a in ass) {
				a.enabled = true;
			}
			guiCtrl.EnterToCar ();
			carCamera.SetActive (true);
			carCamera.GetComponent<UnityStandardAssets.Cameras.AutoCam> ().SetTarget (carDriver.transform);
			// The map camera follows the car while driving and the player while on foot.
			mapCamera.GetComponent<SmoothFollowCSharp> ().target = carDriver.transform;
			playerInCar = true;
		}
    }
}
