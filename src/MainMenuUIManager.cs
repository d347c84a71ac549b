/*
 * Runs a two-screen main menu: a title screen and a car picker that share one start button, whose
 * sprite and click handler are swapped on each change of screen. The only state is carShowing, an
 * index into cars, and only that car is active while the picker is open. Confirming saves the
 * index to PlayerPrefs under "carSelected" and fades to the "Level" scene. Every button handler
 * plays a click sound through a SoundManager looked up at call time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIManager : MonoBehaviour
{
	public GameObject menuCanvas;
	public GameObject selectBikeCanvas;
	/// <summary>
	/// Index of the shown car. It starts at 0 and goes back to 0 on back, so the picker always
	/// reopens on the first car. The code expects cars to be non-empty.
	/// </summary>
	int carShowing=0;
	public GameObject[] cars;
	public GameObject logo;
	public GameObject moreGamesButton;
	public GameObject rateUsButton;
	public GameObject backButton;
	public GameObject startButton;
	public Sprite startButtonImage;
	public Sprite nextButtonImage;
	public GameObject nextCar;
	public GameObject previousCar;
	// Use this for initialization
	void Start ()
	{
		
		GameObject.Find ("Globals").GetComponent <AudioSource>().volume = 1;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void startButtonClicked ()
	{
		menuCanvas.gameObject.SetActive (false);
		selectBikeCanvas.gameObject.SetActive (true);
		cars [carShowing].gameObject.SetActive (true);
		logo.gameObject.SetActive (false);
		moreGamesButton.SetActive (false);
		rateUsButton.SetActive (false);
		backButton.SetActive (true);
		// Only next is shown here because the index is 0, where previous has nowhere to go.
		nextCar.SetActive (true);
		startButton.gameObject.GetComponent<Image>().sprite = nextButtonImage;
		// The old handler is removed before the new one is added, so one click cannot both open
		// the picker and confirm a car.
		startButton.gameObject.GetComponent<Button>().onClick.RemoveAllListeners ();
		startButton.gameObject.GetComponent<Button>().onClick.AddListener (() =>	carNextButtonPressed()); 
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
		FindObjectOfType<Globals>().gameObject.GetComponent<Globals > ().showInterstitialAd ();

	}
	public void backButtonPressed  ()
	{
		menuCanvas.gameObject.SetActive (true);
		selectBikeCanvas.gameObject.SetActive (false);
		logo.gameObject.SetActive (true);
		moreGamesButton.SetActive (true);
		rateUsButton.SetActive (true);
		backButton.SetActive (false);
		nextCar.SetActive (false);
		previousCar.SetActive (false);
		startButton.gameObject.GetComponent<Image>().sprite = startButtonImage;
		startButton.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
		startButton.gameObject.GetComponent<Button>().onClick.AddListener (() =>	startButtonClicked()); 
		// The current car must be hidden before the index is reset, or it would stay active behind
		// the title screen.
		cars [carShowing].gameObject.SetActive (false);
		carShowing = 0;
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
	}
	public void moreGamesButtonClicked ()
	{
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}
	public void rateUsButtonClicked()
	{
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
		Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
	}
	public  void restorePurchaseButtonClicked()
	{
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
	}
	public  void removeAdsClicked()
	{
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
	}
	public void carNextButtonPressed ()
	{
		// The index is stored and saved before the fade starts loading the next scene.
		PlayerPrefs.SetInt ("carSelected", carShowing);
		PlayerPrefs.Save ();
		cars [carShowing].gameObject.SetActive (false);
		Initiate.Fade ("Level", Color.black, 0.75f);
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();
	}
	public void nextCarPressed()
	{
		previousCar.SetActive (true);
		// The bound check keeps the index in range. Example: with 3 cars at index 1, the index
		// moves to 2. Then 2+1 equals 3, so the next button is hidden.
		if (carShowing + 1 < cars.Length) {
			cars [carShowing].SetActive (false);
			carShowing++;
			cars [carShowing].SetActive (true);
		}
		if (carShowing +1==cars.Length)
		{
			nextCar.SetActive (false);
		}
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();


	}
	public void previousCarPressed()
	{
		nextCar.SetActive (true);
		// This mirrors nextCarPressed. At index 1, it moves to 0 and then hides the previous
		// button.
		if (carShowing > 0) {
			cars [carShowing].SetActive (false);
			carShowing--;
			cars [carShowing].SetActive (true);
		}
		if (carShowing == 0) {
			previousCar.SetActive (false);
		}
		FindObjectOfType<SoundManager> ().GetComponent<SoundManager> ().playClickSound ();


	}
}
