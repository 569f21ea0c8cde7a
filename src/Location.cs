/// <summary>
/// Where an ad is asked for; AdsManager.ShowAds picks the ad for each.
/// </summary>
public enum Location
{
    MainMenu,
    Garage,
    Loading,
    Pause,
    MissionEnd,
    Quit,
    MoreGames
}
