using UnityEngine;

using GoogleMobileAds.Api;

public class Ad : MonoBehaviour {

  public static InterstitialAd interstitial;
  public string AdMobID = string.Empty;

  private static string adUnitId = string.Empty;

  private void Awake()
  {
    adUnitId = AdMobID;
  }

  private void Start()
  {
    RequestInterstitial();
  }

  #region Interstitial Ad methods

  private static AdRequest createAdRequest()
  {
    return new AdRequest.Builder().Build();
  }

  public static void RequestInterstitial()
  {
    print("Requesting Interestial");
    if (interstitial==null)
    {
      interstitial = new InterstitialAd(adUnitId);

#if !UNITY_EDITOR
      interstitial.LoadAd(createAdRequest());
#endif
    }
  }

  public static void ShowInterstitial()
  {
    print("ShowInterestial Called");
    if (interstitial != null && interstitial.IsLoaded())
    {
      interstitial.Show();
      interstitial = null;

      RequestInterstitial();
    }
  }

  #endregion


}
