/*
 * Asks AdsManager for the ad of the configured location once, when its scene starts, and only if
 * an AdsManager exists.
 */
using UnityEngine;

public class AdsRunAtStart : MonoBehaviour {
    public Location loc;
    void Start()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(loc);
        }
    }
}
