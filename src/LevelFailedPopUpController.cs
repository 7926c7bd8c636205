using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class LevelFailedPopUpController : MonoBehaviour {

    public GameObject levelFailedTextPopUp;
    public GameObject skipLevelPrefab;
    public GameObject replayButtonPopUp;
    public Canvas failedCanvas;

    GameObject skipLevelReference;

    /// <summary>
    /// Counts deaths in this session. It resets only when a scene with a different build index
    /// loads, so replaying the same level keeps the count.
    /// </summary>
    int sessionDeathsOnThisLevel;
    int currentLevel;

    void OnEnable()
    {
        HazardBehaviour.PlayerKilled += OnPlayerKilled;
        SceneManager.sceneLoaded += OnNewSceneLoaded;
    }

    void OnDisable()
    {
        HazardBehaviour.PlayerKilled -= OnPlayerKilled;
        SceneManager.sceneLoaded -= OnNewSceneLoaded;
    }

    void OnPlayerKilled(GameObject killer)
    {
        sessionDeathsOnThisLevel++;
        DestroyChildren();
        AddPopUps();
    }

    void OnNewSceneLoaded(Scene newScene, LoadSceneMode mode)
    {
        if (currentLevel != newScene.buildIndex)
        {
            sessionDeathsOnThisLevel = 0;
        }
        currentLevel = newScene.buildIndex;
    }

    void AddPopUps()
    {
        GameObject levelFailText = Instantiate(levelFailedTextPopUp);
        levelFailText.transform.SetParent(transform);
        levelFailText.transform.localScale = Vector3.one;

        // Skip level popup
        InfiniteModeLevel infLevel = FindObjectOfType<InfiniteModeLevel>();
        // The paid skip appears from the fifth death and never in infinite mode.
        if (sessionDeathsOnThisLevel >= 5 && infLevel == null)
        {
            skipLevelReference = Instantiate(skipLevelPrefab);
            skipLevelReference.transform.SetParent(transform);
            skipLevelReference.transform.localScale = Vector3.one;

            GameObject button = skipLevelReference.transform.Find("Button").gameObject;
            button.GetComponent<Button>().onClick.AddListener(SkipLevel);

            // Below 100 coins, the skip is still shown but disabled, because PaymentHandlerForSkip
            // subtracts 100 with no check of its own.
            if((int)SaveLoadUtility.ReadSaveData("coins", 0) >= 100)
            {
                button.GetComponent<Button>().interactable = true;
            }
            else
            {
                button.GetComponent<Button>().interactable = false;
            }
        }

        GameObject replayButton = Instantiate(replayButtonPopUp);
        replayButton.transform.SetParent(transform);
        replayButton.transform.localScale = Vector3.one;
        replayButton.GetComponent<Button>().onClick.AddListener(ReplayLevel);

        failedCanvas.enabled = true;
    }

    void SkipLevel()
    {
        // The skip saves a minimal clear (score 1, 1%), which raises only empty records and so
        // unlocks progress without beating real scores.
        SaveSkipLevelData();
        PaymentHandlerForSkip();
        failedCanvas.enabled = false;
        FindObjectOfType<LevelEndView>().NextLevelUIClicked();
        AdController.SetBannerVisibility(false);

        int skipCount = PlayerPrefs.GetInt("levelskips", 0);
        skipCount++;
        PlayerPrefs.SetInt("levelskips", skipCount);

        var data = new Dictionary<string, object>();
        data.Add("SkipTimes", skipCount);
        data.Add("AppStarts", OnBoardingController.startCount);
        Analytics.CustomEvent("LevelSkipped", data);
    }

    void ReplayLevel()
    {
        failedCanvas.enabled = false;
        FindObjectOfType<LevelEndView>().ReplayUIClicked();
    }

    void DestroyChildren()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    void SaveSkipLevelData()
    {
        int levelScore = 1;
        float levelPercentage = 0.01f;
        int[] scores = (int[])SaveLoadUtility.ReadSaveData("scorePerCharacterIndex", GameStateController.instance.CurrentLevel);
        int highestScore = (int)SaveLoadUtility.ReadSaveData("highestScore", GameStateController.instance.CurrentLevel);
        float[] percentages = (float[])SaveLoadUtility.ReadSaveData("percentagePerCharacterIndex", GameStateController.instance.CurrentLevel);

        bool needsSave = false;
        if (scores[GameStateController.instance.CurrentBall] < levelScore)
        {
            scores[GameStateController.instance.CurrentBall] = levelScore;
            SaveLoadUtility.UpdateSaveData("scorePerCharacterIndex", GameStateController.instance.CurrentLevel, scores);
            needsSave = true;
        }
        if (percentages[GameStateController.instance.CurrentBall] < levelPercentage)
        {
            percentages[GameStateController.instance.CurrentBall] = levelPercentage;
            SaveLoadUtility.UpdateSaveData("percentagePerCharacterIndex", GameStateController.instance.CurrentLevel, percentages);
            needsSave = true;
        }
        if (levelScore > highestScore)
        {
            SaveLoadUtility.UpdateSaveData("highestScore", GameStateController.instance.CurrentLevel, levelScore);
            SaveLoadUtility.UpdateSaveData("highestPercentage", GameStateController.instance.CurrentLevel, levelPercentage);
            needsSave = true;
        }

        if (needsSave)
        {
            SaveLoadUtility.RequestSave();
        }
    }

    void PaymentHandlerForSkip()
    {
        // Takes a fixed 100 coins. It relies on the button being disabled below that balance.
        int coins = (int)SaveLoadUtility.ReadSaveData("coins", 0);
        coins -= 100;
        SaveLoadUtility.UpdateSaveData("coins", 0, coins);
        SaveLoadUtility.RequestSave();
        StaticCanvasController.UpdateCoinsText(coins);
    }
}
