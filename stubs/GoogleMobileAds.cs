// Stand-in for the Google Mobile Ads plug-in: no ad is fetched; LoadAd only logs the request.
namespace GoogleMobileAds.Api;

public enum AdPosition { Bottom }

public class AdSize
{
    public static readonly AdSize SmartBanner = new AdSize();
}

public class AdRequest
{
    public class Builder
    {
        public AdRequest Build() => new AdRequest();
    }
}

public class BannerView(string adUnitId, AdSize adSize, AdPosition position)
{
    public void LoadAd(AdRequest request)
    {
        UnityEngine.Debug.Log("Banner ad requested: " + adUnitId + " at " + position);
    }
}
