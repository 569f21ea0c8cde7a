/*
 * Shows the loading-location ad and loads gameLevelName after waitForAds seconds; WaitAds(true)
 * cancels that timer, and WaitAds(false) loads at once.
 */
using UnityEngine;

public class LoadingSceneController : MonoBehaviour {
    public string gameLevelName;
    public float waitForAds = 5f;
    // Use this for initialization
    void Start()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.Loading);
        }
        Invoke("LoadGame", waitForAds);
    }

    void LoadGame()
    {
        Application.LoadLevel(gameLevelName);
    }

    public void WaitAds(bool wait)
    {
        if (wait)
        {
            CancelInvoke("LoadGame");
        }
        else
        {
            LoadGame();
        }
        
    }
}
