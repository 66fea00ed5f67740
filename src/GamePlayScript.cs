/*
 * Drives one play session of the current level. Awake activates the vehicle, spawn point and level
 * chosen by GameConstants, starts a one-second countdown, and shows the objective dialogue with
 * time frozen until the player dismisses it. Static events from the parking, stone and damage
 * scripts end the level by routing to LevelCompleted or GameFail. Both outcomes lead to an end
 * dialogue and a single interstitial ad. Time.timeScale is the pause switch: dialogues set it to
 * 0, and their close handlers, Restart and Awake set it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using TigerForge;


public class GamePlayScript : MonoBehaviour
{
    public GameObject players;
    public GameObject levels;
    public GameObject spwanPoints;
    public RCC_Camera mainCamera;
    public Text TimeText,ObjectiveText,TotalCoinsText;
    private float currentLevelTime;
    public GameObject currentPlayer;
    public GameObject LevelFailDialogue, LevelCompleteDialogue,RateUs;
    public GameObject ObjectiveDialogue;
    public GameObject GamePlayControls,PauseDialogue,SettingDialogue;
    public Material mainTexture;
    public Texture[] busTextures;
    public GameObject dummyCam;
    public GameObject train, traincamera,tunnel;
    /// <summary>
    /// Set by the first end of the level, so a later fail or completion shows no second ad.
    /// </summary>
    private bool levelEnded;
    /// <summary>
    /// Handle of the countdown coroutine currently waiting. Each tick starts a new coroutine and
    /// stores it here, so LevelCompleted can stop the live tick.
    /// </summary>
    private IEnumerator timer;

    private void OnEnable()
    {
        // The events are static and outlive this object, so OnDisable must remove each handler
        // added here.
        ParkingScript.OnObjectParked += LevelCompleted;
        BusDamageManager.OnHealthLose += GameFail;
        StonesCounterScript.onStoneTaskCompleted += LevelCompleted;
        ParkingScript.OnShowNext += ActivateVehicle;
    }
    private void OnDisable()
    {
        ParkingScript.OnObjectParked -= LevelCompleted;
        BusDamageManager.OnHealthLose -= GameFail;
        StonesCounterScript.onStoneTaskCompleted -= LevelCompleted;
        ParkingScript.OnShowNext -= ActivateVehicle;
    }
    void Awake()
    {
        // Next and Home load scenes without resetting a frozen time scale, so it is reset here
        // before the 0.4 second objective delay, which runs on scaled time.
        Time.timeScale = 1;
        loadLevelData();
        StartCoroutine(showObjectiveDialogueAfterDelay());
        GamePlayControls.SetActive(false);
        Analytics.CustomEvent("Game Play satrted  "+GameConstants.currentLevelNumber);
        


        // GameObject.Find only finds active objects, so each named road or track must be active in
        // the scene at this point. Levels 1 to 4 hide all three; level 5 keeps RoadToBuild, 6
        // keeps RoadToConstruct and 7 keeps TrainPath.
        if (GameConstants.currentLevelNumber == 1 || GameConstants.currentLevelNumber==2 || GameConstants.currentLevelNumber == 3 || GameConstants.currentLevelNumber == 4)
        {
            GameObject.Find("RoadToBuild").gameObject.SetActive(false);
            GameObject.Find("RoadToConstruct").gameObject.SetActive(false);
            GameObject.Find("TrainPath").gameObject.SetActive(false);


        }
        if (GameConstants.currentLevelNumber ==7)
        {
            GameObject.Find("RoadToBuild").gameObject.SetActive(false);
            GameObject.Find("RoadToConstruct").gameObject.SetActive(false);

           
        }
        if (GameConstants.currentLevelNumber == 6)
        {
            GameObject.Find("RoadToBuild").gameObject.SetActive(false);
            GameObject.Find("TrainPath").gameObject.SetActive(false);
        }
        if (GameConstants.currentLevelNumber == 5)
        {

            GameObject.Find("RoadToConstruct").gameObject.SetActive(false);
            GameObject.Find("TrainPath").gameObject.SetActive(false);
        }
    }

    void loadLevelData()
    {
        // For level 3, vehicleNumber[2] is 2, so child 1 of players is turned on and placed at
        // spawn point 2, level object 2 is shown and the clock starts at 330 seconds.
        players.transform.GetChild(GameConstants.vehicleNumber[GameConstants.currentLevelNumber-1]-1).gameObject.SetActive(true);
        currentPlayer = players.transform.GetChild(GameConstants.vehicleNumber[GameConstants.currentLevelNumber - 1] - 1).gameObject;
        mainCamera.playerCar = currentPlayer.transform;

        currentPlayer.transform.position = spwanPoints.transform.GetChild(GameConstants.currentLevelNumber - 1).position;
        currentPlayer.transform.eulerAngles = spwanPoints.transform.GetChild(GameConstants.currentLevelNumber - 1).eulerAngles;
        levels.transform.GetChild(GameConstants.currentLevelNumber - 1).gameObject.SetActive(true);
        currentLevelTime = GameConstants.timeLevelVise[GameConstants.currentLevelNumber-1];
        ObjectiveText.text = GameConstants.ObjectiveStrings[GameConstants.currentLevelNumber - 1];
        StartCoroutine(timer = showTime());

    }
    public void ShowObjectiveDialogue()
    {
        ObjectiveDialogue.SetActive(true);
        // Freezing scaled time also holds the countdown's WaitForSeconds until HideObjective runs.
        Time.timeScale = 0;
    }

    public void HideObjective()
    {
        ObjectiveDialogue.SetActive(false);
        Time.timeScale = 1;
        GamePlayControls.SetActive(true);
        // Every level except 3 hides the stone counter UI; the null check covers scenes without a
        // StoneBar.
        if (GameConstants.currentLevelNumber == 1 || GameConstants.currentLevelNumber == 2 || GameConstants.currentLevelNumber == 4|| GameConstants.currentLevelNumber == 5|| GameConstants.currentLevelNumber == 6|| GameConstants.currentLevelNumber == 7)
        {
            if (GameObject.Find("StoneBar") != null)
            {
                GameObject.Find("StoneBar").GetComponent<Image>().enabled = false;
                GameObject.Find("StonesCounterText").GetComponent<Text>().enabled = false;
            }
        }
    }

    IEnumerator showTime()
    {
        yield return new WaitForSeconds(1);
        // The current value is shown before the decrement. With 1 second left the display reads 00
        // : 01, the count hits 0, 00 : 00 is shown and the level fails.
        Timer();
        currentLevelTime--;
        if (currentLevelTime <= 0)
        {
            currentLevelTime = 0;
            Timer();
            StopCoroutine(showTime());
            GameFail();

        }
        else
        {
            StartCoroutine(timer = showTime());
        }

    }

    void Timer()
    {
        // For 330 seconds: minutes = 5 and seconds = 330 - 300 = 30, shown as 05 : 30.
        float minutes = Mathf.FloorToInt(currentLevelTime / 60);
        float seconds = Mathf.FloorToInt(currentLevelTime - minutes * 60);
        TimeText.text = string.Format("{0:00} : {1:00} ", minutes, seconds);
    }

    void GameFail()
    {

        // Reached when the countdown runs out or when BusDamageManager's health event fires, which
        // can happen again on later hits; the levelEnded guard keeps the ad to one.
        GamePlayControls.SetActive(false);
        LevelFailDialogue.SetActive(true);
        Analytics.CustomEvent("level number   " + GameConstants.currentLevelNumber + "  failed");
        ShowAdOnLevelEnd(0.1f);
    }

    public void Restart()
    {
        Time.timeScale = 1;
        // Time is unfrozen first, because the end-of-level ad and the dialogues leave it at 0.
        SceneManager.LoadSceneAsync("GamePlay");
    }
    IEnumerator GameComplete(float delay)
    {
        yield return new WaitForSeconds(delay);
        currentPlayer.GetComponent<Rigidbody>().isKinematic = true;
        GamePlayControls.SetActive(false);

        // Each completion, replays included, adds 500 coins to the saved total.
        int coins = PlayerPrefs.GetInt("TotalCoinsEarned", 0);
        coins = coins + 500;
        PlayerPrefs.SetInt("TotalCoinsEarned", coins);

        int LevelNO = GameConstants.currentLevelNumber;
        int UnLockedLev = PlayerPrefs.GetInt("UnLocked");
        // Only clearing the highest unlocked level advances progress, capped at 7. With UnLocked
        // at 3, finishing level 3 sets it to 4, while replaying level 2 leaves it at 3.
        if (LevelNO == UnLockedLev)
        {
            PlayerPrefs.SetInt("UnLocked", PlayerPrefs.GetInt("UnLocked") + 1);
            if (PlayerPrefs.GetInt("UnLocked") > 7)
            {
                PlayerPrefs.SetInt("UnLocked", 7);
            }
        }
        Analytics.CustomEvent("level number   " + GameConstants.currentLevelNumber + "  completed");

        // The rating prompt keeps appearing after completions until YesRate stores Rate = 1;
        // NoRate only hides it.
        if (PlayerPrefs.GetInt("Rate") == 0) 
        {
            RateUs.SetActive(true);
        }
        LevelCompleteDialogue.SetActive(true);
        ShowAdOnLevelEnd(0.1f);
    }

    private void ShowAdOnLevelEnd(float delay)
    {
        if (!levelEnded)
        {
            levelEnded = true;
            print("Ads Call");
            StartCoroutine(showAd(delay));
        }
    }
    IEnumerator showAd(float delay)
    {
        yield return new WaitForSeconds(delay);
        AdManager.Instance.ShowAdMobInterstitial();
        // The game stays frozen after the ad until Restart or the next scene's Awake resets the
        // time scale.
        Time.timeScale = 0;
    }


    public void YesRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        RateUs.SetActive(false);
        PlayerPrefs.SetInt("Rate",1);
    }
    public void NoRate()
    {
        RateUs.SetActive(false);
    }

    public void pause()
    {
        Analytics.CustomEvent("level number   " + GameConstants.currentLevelNumber + "  paused");
        GamePlayControls.SetActive(false);
        PauseDialogue.SetActive(true);
        Time.timeScale = 0;
        AdManager.Instance.ShowAdMobInterstitial();
    }
    public void resume()
    {
        Time.timeScale = 1;
        GamePlayControls.SetActive(true);
        PauseDialogue.SetActive(false);
    }


    IEnumerator showObjectiveDialogueAfterDelay()
    {
        yield return new WaitForSeconds(0.4f);
        ShowObjectiveDialogue();
    }


    public void Next()
    {
        SceneManager.LoadSceneAsync("LevelSelection");
    }

    public void Home()
    {
        AdManager.Instance.ShowAdMobInterstitial();
        SceneManager.LoadSceneAsync("MainMenuScene");
    }


    /// <summary>
    /// Reached from ParkingScript, StonesCounterScript or DropPassengers. Level 7 plays a train
    /// scene before the usual completion; other levels complete at once.
    /// </summary>
    public void LevelCompleted()
    {
        // The countdown stops here, or it could fail the level during the ending.
        StopCoroutine(timer);
        if (GameConstants.currentLevelNumber==7)
        {
            train.SetActive(true);
            traincamera.SetActive(true);
            tunnel.SetActive(true);
            // These objects are found by name and must be active. Hiding them removes the vehicles
            // and driving controls for the cinematic.
            GameObject.Find("Players").SetActive(false);
            GameObject.Find("RCC_Car Camera").SetActive(false);
            GameObject.Find("camera").SetActive(false);
            GameObject.Find("horn").SetActive(false);
            GameObject.Find("Info").SetActive(false);
            GameObject.Find("Gas").SetActive(false);
            GameObject.Find("Brake").SetActive(false);
            GameObject.Find("Left").SetActive(false);
            GameObject.Find("Right").SetActive(false);


            Fader.Instance.FadeIn(0.01f);
            StartCoroutine(fade());


        }
        else
        {
            StartCoroutine(GameComplete(0));
        }
        
    }
    IEnumerator fade()
    {
        // After the fade starts, completion follows 3 + 15.5 = 18.5 seconds of scaled time.
        yield return new WaitForSeconds(3f);
        Fader.Instance.FadeOut(5);
        yield return new WaitForSeconds(15.5f);
        StartCoroutine(GameComplete(0));

    }

    public void showSetting()
    {
        GamePlayControls.SetActive(false);
        SettingDialogue.SetActive(true);
        Time.timeScale = 0;
    }
    public void hideSetting()
    {
        GamePlayControls.SetActive(true);
        SettingDialogue.SetActive(false);
        Time.timeScale = 1;
    }
    public void hornPressed()
    {
        SoundManager.PlaySound(SoundManager.NameOfSounds.horn);
    }
    /// <summary>
    /// Switches to another vehicle within the same level when a multi-parking spot raises
    /// OnShowNext. index is 1-based like vehicleNumber, so 2 activates child 1, and the new vehicle
    /// starts at the level's spawn point.
    /// </summary>
    void ActivateVehicle(int index)
    {
        mainCamera.gameObject.SetActive(false);
        for (int i = 0; i < players.transform.childCount; i++)
        {
            players.transform.GetChild(i).gameObject.SetActive(false);
        }
        mainCamera.gameObject.SetActive(true);
        players.transform.GetChild(index - 1).gameObject.SetActive(true);
        currentPlayer = players.transform.GetChild(index - 1).gameObject;
        mainCamera.playerCar = currentPlayer.transform;
        mainCamera.GetPlayerCar();
        currentPlayer.transform.position = spwanPoints.transform.GetChild(GameConstants.currentLevelNumber - 1).position;
        currentPlayer.transform.eulerAngles = spwanPoints.transform.GetChild(GameConstants.currentLevelNumber - 1).eulerAngles;
    }
}
