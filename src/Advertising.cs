/*
 * Keeps an on/off flag for ads in PlayerPrefs under the key "ads". The flag reads false until a
 * value has been saved.
 */
using UnityEngine;

public class Advertising : MonoBehaviour
{
    public static int countCatok = 0;
    private void Awake()
    {
    }

    public static bool adsEnable
    {
        get
        {
            return PlayerPrefs.HasKey("ads") && bool.Parse(PlayerPrefs.GetString("ads")) == true;
        }
        set
        {
            PlayerPrefs.SetString("ads", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public static void ShowAds()
    {

    }
}
