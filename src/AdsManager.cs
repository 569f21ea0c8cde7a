/*
 * Keeps one ad controller alive across scenes, starts the ad networks, loads the next level, and
 * shows an ad for each game location when asked. Awake builds the Chartboost child from its
 * prefab, then keeps the first instance as Instance and destroys any later copy. Start starts
 * Unity Ads and AdColony only when ads are enabled and their ids are set, then always loads
 * levelName. ShowAds picks a provider per Location, gated by the per-location flags. The Quit case
 * exits the app five seconds later, and the MoreGames case sets isMoreGames until a coroutine
 * clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class AdsManager : MonoBehaviour
{
    public string UnityadsGameId;
    public string bundleVersion;

    public string AdcolonyAppId;
    public string AdcolonyZone;

    //Здесь задается: отображать ли рекламу при необходимой локации
    public bool adsInMainMenu;
    public bool adsInGarage;
    public bool adsInLoading;
    public bool adsAtPause; 
    public bool adsAtMissionEnd;
    public bool adsAtQuit;

    [System.NonSerialized]
    public bool isMoreGames;

    //уровень, куда перейдет игра после запуска этого левела
    public string levelName;

    public GameObject chartboostPrefab;
    [System.NonSerialized]
    public bool adsDisable;

    //Construct Singleton
    public static AdsManager Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        // The child is created before the duplicate check, so a duplicate builds one too;
        // DestroyImmediate on the duplicate takes that child with it.
        GameObject go = (GameObject)Instantiate(chartboostPrefab, Vector3.zero, Quaternion.identity);
        go.transform.parent = transform;
        go.name = "Chartboost";

        //Remove this object if already exist in scene
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            // Only the first instance survives scene loads, which is what keeps Instance reachable
            // from every later scene.
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }

    }

    void Start()
    {
        // adsDisable is not serialized, so it is false unless code sets it before Start; when true
        // no network is started, but the level still loads.
        if (!adsDisable)
        {
            //==== подготовили рекламу
            //UnityAds
            if (UnityadsGameId != null && !UnityadsGameId.Equals(string.Empty))
            {
                Advertisement.Initialize(UnityadsGameId, false);	//second param - for testing
            }

            //AdColony
            if (AdcolonyAppId != null && !AdcolonyAppId.Equals(string.Empty))
            {
                AdColony.Configure(bundleVersion, AdcolonyAppId, new string[] { AdcolonyZone });
            }
        }

        // This scene only bootstraps, so the load runs whether or not any network was initialized.
        Application.LoadLevel(levelName);
    }

    public void ShowAds(Location loc)
    {
        if (!adsDisable)
        {
            switch (loc)
            {
                case Location.MainMenu:
                    // The main menu is the only location that prefers an AdColony video, falling
                    // back to a Chartboost interstitial when no video is ready.
                    if (adsInMainMenu)
                    {

                        //выбор между AdColony и Chartboost
                        if (AdColony.IsVideoAvailable(AdcolonyZone)) //true если готово для показа
                        {
                            AdColony.ShowVideoAd(AdcolonyZone);
                        }
                        else
                        {
                            Chartboost.showInterstitial(CBLocation.Default);
                        }
                    }
                    break;

                case Location.Garage:
                    if (adsInGarage)
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                    }
                    break;

                case Location.Loading:
                    if (adsInLoading)
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                    }
                    break;

                case Location.Pause:
                    if (adsAtPause)
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                    }
                    break;

                case Location.MissionEnd:
                    if (adsAtMissionEnd)
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                    }
                    break;

                case Location.Quit:
                    if (adsAtQuit)
                    {
                        if (Advertisement.IsReady()) //если реклама загрузилась
                        {
                            Advertisement.Show(); //показать
                        }
                        // The exit is scheduled whether or not the Unity ad was ready; with
                        // adsAtQuit off this case does nothing and the app stays open.
                        Invoke("ExitFromApp", 5f);
                    }
                    break;

                case Location.MoreGames:
                    // ExitByEscBtn reads this flag to ignore Escape while the more-apps page may
                    // be open.
                    isMoreGames = true;

                    if (Advertisement.IsReady())	//Unity реклама
                    {
                        Advertisement.Show();
                    }

                    Chartboost.showMoreApps(CBLocation.Default);
                    // The coroutine clears the flag 60 seconds after the last opening, since no
                    // close callback is handled here.
                    StopCoroutine("DisableMoreGames");
                    StartCoroutine("DisableMoreGames");	//запуск корутины
                    break;
            }
        }
        else
        {
            // With ads disabled, MoreGames still opens the more-apps page but leaves isMoreGames
            // false, so Escape is not blocked.
            if (loc == Location.MoreGames)
            {
                Chartboost.showMoreApps(CBLocation.Default);
            }
        }
    }

    IEnumerator DisableMoreGames()	        //корутина
    {
        yield return new WaitForSeconds(60);
        isMoreGames = false;
    }

    /// <summary>
    /// Called only by name through Invoke in the Quit case, so renaming it makes that call find
    /// nothing.
    /// </summary>
    void ExitFromApp()
    {
        Application.Quit();
    }
}
