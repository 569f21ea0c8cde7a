/*
 * Escape loads levelName unless AdsManager reports the more-games page open; this needs an
 * AdsManager instance.
 */
using UnityEngine;

public class ExitByEscBtn : MonoBehaviour {

	public string levelName = "ads";
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) && !AdsManager.Instance.isMoreGames)
        {
            Application.LoadLevel(levelName);
        }
	}
}
