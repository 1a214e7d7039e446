// Stand-in for the app-rater plug-in: the popup and the rate page are only logged.
using UnityEngine;

public class AppraterScript : MonoBehaviour
{
    public static void ShowRaterPopup()
    {
        Debug.Log("App rater: rate popup shown");
    }

    public void OpenRateURLJS()
    {
        Debug.Log("App rater: rate page opened");
    }
}
