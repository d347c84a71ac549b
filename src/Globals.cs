/*
 * Keeps one object alive across scene loads: a static flag lets the first instance survive and
 * destroys any later copy in Awake. On a first launch Start seeds PlayerPrefs with the default
 * level and car locks and the per-level coin targets. It then starts Heyzap ads, prefetches
 * interstitial and video ads, and shows a top banner. showInterstitialAd, called by GameManager on
 * pause and on completion, prefers a video ad and falls back to an interstitial.
 */
using UnityEngine;

public class Globals : MonoBehaviour
{
    // a flag to test whether the object was instantiated
    private static bool spawned = false;

    void Awake()
    {
        if (!spawned)
        {
            spawned = true;

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Removes the duplicate at once, so that later GameObject.Find("Globals") calls in
            // GameManager and Loading see only the persistent object.
            DestroyImmediate(gameObject);
        }

    }
    void Start()
    {
        // On a first launch the marker key does not yet hold 1234567: this writes the default level
        // and car locks and the coin targets, then the marker. 0 means unlocked, 1 locked.
        if (PlayerPrefs.GetInt("myCusomKey") != 1234567)
        {
            PlayerPrefs.SetInt("level1Locked", 0);
            PlayerPrefs.SetInt("level2Locked", 1);
            PlayerPrefs.SetInt("level3Locked", 1);
            PlayerPrefs.SetInt("level4Locked", 1);
            PlayerPrefs.SetInt("level5Locked", 1);
            PlayerPrefs.SetInt("level6Locked", 1);
            PlayerPrefs.SetInt("level7Locked", 1);
            PlayerPrefs.SetInt("level8Locked", 1);
            PlayerPrefs.SetInt("level9Locked", 1);
            PlayerPrefs.SetInt("level10Locked", 1);
            PlayerPrefs.SetInt("level11Locked", 1);
            PlayerPrefs.SetInt("level12Locked", 1);
            PlayerPrefs.SetInt("level13Locked", 1);
            PlayerPrefs.SetInt("level14Locked", 1);
            PlayerPrefs.SetInt("level15Locked", 1);
            PlayerPrefs.SetInt("level16Locked", 1);
            PlayerPrefs.SetInt("level17Locked", 1);
            PlayerPrefs.SetInt("level18Locked", 1);
            PlayerPrefs.Save();

            PlayerPrefs.SetInt("car1Locked", 0);
            PlayerPrefs.SetInt("car2Locked", 1);
            PlayerPrefs.SetInt("car3Locked", 1);
            PlayerPrefs.Save();

            // GameManager reads these as its level targets; they are written only on first launch,
            // so edits here do not reach players who already have the marker stored.
            PlayerPrefs.SetInt("level1Coins", 12);
            PlayerPrefs.SetInt("level2Coins", 17);
            PlayerPrefs.SetInt("level3Coins", 20);
            PlayerPrefs.SetInt("level4Coins", 25);
            PlayerPrefs.SetInt("level5Coins", 32);
            PlayerPrefs.SetInt("level6Coins", 40);
            PlayerPrefs.SetInt("level7Coins", 55);
            PlayerPrefs.SetInt("level8Coins", 75);
            PlayerPrefs.SetInt("level9Coins", 78);
            PlayerPrefs.SetInt("level10Coins", 85);
            PlayerPrefs.SetInt("level11Coins", 92);
            PlayerPrefs.SetInt("level12Coins", 96);
            PlayerPrefs.SetInt("level13Coins", 100);
            PlayerPrefs.SetInt("level14Coins", 120);
            PlayerPrefs.SetInt("level15Coins", 130);
            PlayerPrefs.SetInt("level16Coins", 135);
            PlayerPrefs.SetInt("level17Coins", 137);
            PlayerPrefs.SetInt("level18Coins", 142);
            // The marker is stored together with the final Save, so if this point is not reached
            // the defaults are written again on the next launch.
            PlayerPrefs.SetInt("myCusomKey", 1234567);

            PlayerPrefs.Save();
        }
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		Heyzap.HZInterstitialAd.Fetch ();
	    Heyzap.HZVideoAd.Fetch();
		showBannerAd ();
    }

    public void showInterstitialAd()
    {
        if (Heyzap.HZVideoAd.IsAvailable())
            {
                Heyzap.HZVideoAd.Show();
                // Fetches a replacement after each show so the next call can find an ad ready; if
                // neither kind is available, nothing is shown.
                Heyzap.HZVideoAd.Fetch();
            }
        else if (Heyzap.HZInterstitialAd.IsAvailable())
        {
	        Heyzap.HZInterstitialAd.Show();
	        Heyzap.HZInterstitialAd.Fetch();
        }
    }

	public void showBannerAd()
	{
		Heyzap.HZBannerShowOptions options = new Heyzap.HZBannerShowOptions ();
		options.Position = "top";
		Heyzap.HZBannerAd.ShowWithOptions (options);
	}
    // Update is called once per frame
    void Update()
    {

    }
}
