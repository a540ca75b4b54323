using UnityEngine;

/// <summary>
/// Contract for an interstitial ad source: request one, check loading and loaded state, then show
/// it.
/// </summary>
public interface IAdHandler {
    bool LoadingAd{get;}
    bool AdShown{get;}
    bool IsLoaded();
    void RequestInterstitial();
    void ShowAd();
}
