/*
 * Counts the active children once at start and sends that total to the MAIN object's
 * SetEnemiesCount.
 */
using UnityEngine;

public class Enemies : MonoBehaviour {
	private int enemiesCount;

	void Start () {
		foreach(Transform child in transform)
		{
			if(child.gameObject.activeSelf)
				enemiesCount++;
		}
		GameObject.FindGameObjectWithTag("MAIN").SendMessage("SetEnemiesCount", enemiesCount);
	}
	
	void Update () {
	
	}


}
