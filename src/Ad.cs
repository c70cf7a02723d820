using UnityEngine;

using GoogleMobileAds.Api;

public class Ad : MonoBehaviour {

  public static InterstitialAd interstitial;
  public string AdMobID = string.Empty;

  private static string adUnitId = string.Empty;

  private void Awake()
  {
    Ad.adUnitId = this.AdMobID;
  }

  private void Start()
  {
    Ad.RequestInterstitial();
  }

  #region Interstitial Ad methods

  private static AdRequest createAdRequest()
  {
    return new AdRequest.Builder().Build();
  }

  public static void RequestInterstitial()
  {
    print("Requesting Interestial");
    if (Ad.interstitial==null)
    {
      Ad.interstitial = new InterstitialAd(Ad.adUnitId);

#if !UNITY_EDITOR
      interstitial.LoadAd(createAdRequest());
#endif
    }
  }

  public static void ShowInterstitial()
  {
    print("ShowInterestial Called");
    if (Ad.interstitial != null && Ad.interstitial.IsLoaded())
    {
      Ad.interstitial.Show();
      Ad.interstitial = null;

      Ad.RequestInterstitial();
    }
  }

  #endregion


}
