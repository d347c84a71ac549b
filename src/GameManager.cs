/*
 * Runs one level of the game. Start reads the chosen level and car from PlayerPrefs, enables that
 * car with touch control, points the BikeCamera at it and loads the level's coin target. Update
 * counts timeLimit down and fails the level at zero, while coinCollected, called by each coin,
 * counts toward the target and starts a delayed completion coroutine. The isLevelCompleted and
 * isLevelFailed flags stop the timer and keep completion or failure from running twice. Replay and
 * next level go through the Loading scene by setting "levelChoice" to 900.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    public GameObject levelsContainer;
    public GameObject[] cars;
    public GameObject[] pelvis;
    public GameObject policeSiren;

    private GameObject camera;
    public GameObject coinsContainer;
    private GameObject nextCoin;
    private GameObject curCoin;
    private int curCoinIndex;
    public GameObject levelComplete;
    private bool isLevelCompleted;
    public GameObject levelFail;
    public GameObject pause;
    private int target;
    private int coinsCollected;
    public Text coinsCollectedText;
    public GameObject objectiveContainer;
    public Text objectiveText;
    public float timeLimit;
    public Text timerText;
    private bool isLevelFailed;

    /// <summary>
    /// Index gap between the current coin and the next one; with curCoinIndex at 0, child 3 of
    /// coinsContainer is the one enabled at Start.
    /// </summary>
    private int coinJump = 3;
    void Start()
    {
	    GameObject.Find("Globals").GetComponent<AudioSource>().volume = 0.4f;
        int lvl = PlayerPrefs.GetInt("levelSelected");
        int carSelected = PlayerPrefs.GetInt("carSelected");
        // carSelected indexes both cars and pelvis, so it must be valid in both arrays; only car 2
        // gets the siren.
        if (carSelected == 2)
        {
            policeSiren.gameObject.SetActive(true);
        }
        cars[carSelected].SetActive(true);
        cars[carSelected].gameObject.GetComponent<BikeControl>().controlMode = ControlMode.touch;
        cars[carSelected].gameObject.GetComponent<BikeControl>().activeControl = true;
        camera = FindObjectOfType<BikeCamera>().gameObject;

        camera.GetComponent<BikeCamera>().target = cars[carSelected].transform;
        camera.GetComponent<BikeCamera>().BikerMan = pelvis[carSelected].transform;
        // coinsContainer needs at least curCoinIndex + coinJump + 1 children (four at start), or
        // GetChild throws.
        curCoin = coinsContainer.transform.GetChild(curCoinIndex).gameObject;
        nextCoin = coinsContainer.transform.GetChild(curCoinIndex + coinJump).gameObject;
        coinsContainer.transform.GetChild(curCoinIndex + coinJump).gameObject.SetActive(true);
        setCameraSettingsForCar(carSelected);
        // Targets come from the "level{n}Coins" keys written by Globals on first launch, e.g.
        // level 3 reads 20; a missing key reads as 0.
        target = PlayerPrefs.GetInt("level" + lvl + "Coins");
        coinsCollectedText.text = "" + coinsCollected + "/" + target;
	    
	    objectiveText.text = "Collect "+target+ " Coins before Timer Ends!";
	    objectiveContainer.gameObject.SetActive(true);
    }


    // Update is called once per frame
    void Update()
    {
        // Counts down in scaled time, so a paused game keeps its time; it stops once the level ends.
        if (isLevelCompleted || isLevelFailed)
        {
            return;
        }
        timeLimit -= Time.deltaTime;
        if (timeLimit <= 0)
        {
            timeLimit = 0;
            isLevelFailed = true;
            levelFailed();
        }
        // Rounding up shows 4.2 seconds left as 5, so the display reaches 0 only when time has run
        // out.
        timerText.text = "" + Mathf.CeilToInt(timeLimit);
    }

    void setCameraSettingsForCar(int id)
    {
    }

    public void coinCollected()
    {
        coinsCollected++;
        coinsCollectedText.text = "" + coinsCollected + "/" + target;
        // The coin that reaches the target starts completion; the flag stops a second coroutine
        // from starting.
        if (coinsCollected >= target && !isLevelCompleted)
        {
            isLevelCompleted = true;
            // Takes input away from the car while the 3.5 second completion delay runs.
            FindObjectOfType<BikeControl>().activeControl = false;
            StartCoroutine(levelCompleted());
        }
        GameObject.Find("CoinSound").GetComponent<AudioSource>().Play();
        
    }

    public void replayClicked()
    {
        // 900 tells the Loading scene to load MainGame instead of Menu; Loading resets the key to
        // 0.
        PlayerPrefs.SetInt("levelChoice",900);
        PlayerPrefs.Save();
		Initiate.Fade("Loading", Color.black, 0.75f);
        // Resets time scale because pauseClicked sets it to 0, and a paused time scale would carry
        // into the next scene.
        Time.timeScale = 1;
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
    }
    public void mainMenuClicked()
    {
		Initiate.Fade("Menu", Color.black, 0.75f);
        Time.timeScale = 1;
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
    }
    public void pauseClicked()
    {
        levelComplete.gameObject.SetActive(false);
        pause.gameObject.SetActive(true);
        levelFail.gameObject.SetActive(false);
	    // Shows an ad through the persistent Globals object before freezing time.
	    FindObjectOfType<Globals>().gameObject.GetComponent<Globals>().showInterstitialAd();
        Time.timeScale = 0;
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
    }
    public void resumeClicked()
    {
        Time.timeScale = 1;
        pause.gameObject.SetActive(false);
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
    }
    public void nextLevelClicked()
    {
        int lvl = PlayerPrefs.GetInt("levelSelected");

        // Levels wrap after 18: level 5 becomes 6, level 18 becomes 1; replayClicked then reloads
        // MainGame with the new level.
        if (lvl < 18)
        {
            lvl++;
        }
        else {
            lvl = 1;
        }

        PlayerPrefs.SetInt("levelSelected", lvl);
        PlayerPrefs.Save();
        replayClicked();
    }

    IEnumerator levelCompleted()
    {
        // Waits in scaled time, so pausing during this delay also holds back the completion panel.
        yield return new WaitForSeconds(3.5f);
        levelComplete.gameObject.SetActive(true);
        pause.gameObject.SetActive(false);
        levelFail.gameObject.SetActive(false);


        int lvl = PlayerPrefs.GetInt("levelSelected");

        if (lvl < 18)
        {
            lvl++;
        }
        else
        {
             lvl = 1;
        }
	    // Unlocks the following level by writing 0 to its Locked key; after level 18 this targets
	    // level 1, which starts unlocked.
	    PlayerPrefs.SetInt("level" + lvl + "Locked", 0);
        PlayerPrefs.Save();
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
	    FindObjectOfType<Globals>().gameObject.GetComponent<Globals>().showInterstitialAd();
    }
    /// <summary>
    /// Reached once per level, since Update sets isLevelFailed before calling it and returns early
    /// afterwards.
    /// </summary>
    void levelFailed()
    {
        levelComplete.gameObject.SetActive(false);
        pause.gameObject.SetActive(false);
        levelFail.gameObject.SetActive(true);
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
    }

    public void objectiveContinueButtonPressed()
    {
        objectiveContainer.gameObject.SetActive(false);
        FindObjectOfType<SoundManager>().GetComponent<SoundManager>().playClickSound();
    }
}
