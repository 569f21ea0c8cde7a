/*
 * Handles the main menu buttons: play goes to the loading scene, more games goes through
 * AdsManager, rate opens the store page for bundleIdentifier, and exit loads the ads scene.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {
    public string bundleIdentifier;

	private string nextLevelName = "loading";

    public void OnPlayBtn()
    {
        Application.LoadLevel(nextLevelName);

    }
    public void OnMoreBtn()
    {
        AdsManager.Instance.ShowAds(Location.MoreGames);
    }

    public void OnRateBtn()
    {
        if (bundleIdentifier != null && !bundleIdentifier.Equals(string.Empty))
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleIdentifier);
        }
        else
        {
            Debug.Log("Google Play Game Link not defined");
        }
    }

    public void OnExitBtn()
    {
        // Exit does not call Application.Quit here; it loads the ads scene instead.
        Application.LoadLevel("ads");
    }
}
