// Stand-in for the Chartboost ad plug-in: no ad is shown; the calls are only logged.
namespace ChartboostSDK;

public class CBLocation(string name)
{
    public static readonly CBLocation HomeScreen = new CBLocation("HomeScreen");

    public override string ToString() => name;
}

public static class Chartboost
{
    public static void showInterstitial(CBLocation location)
    {
        UnityEngine.Debug.Log("Chartboost: interstitial shown at " + location);
    }

    public static void setShouldRequestInterstitialsInFirstSession(bool shouldRequest)
    {
        UnityEngine.Debug.Log("Chartboost: interstitials in first session " + shouldRequest);
    }
}
