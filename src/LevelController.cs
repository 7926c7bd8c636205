/*
 * Drives a paged level-select screen of nine buttons per page, whose level numbers are stored in
 * and read back from their own Text labels. Page buttons and swipes shift every number by nine.
 * They then redo the lock state, stars and best-score labels for the character last chosen, from
 * saved level data and per-character completion percentages. Events from the character list and
 * pause menu trigger the same refresh, and its handlers are attached only while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    public int pageCount;

    public GameObject nextPageButton;
    public GameObject previousPageButton; 

    public Sprite[] characterImages;
    [HideInInspector]
    public int currentPage = 1;

    /// <summary>
    /// Character whose stars are shown on page changes; set when a character's play button is
    /// clicked.
    /// </summary>
    private int currentCharacter = 1;

    private GameObject[] levelButtons;
    private GameObject[] levelLabels;

    private void OnEnable()
    {
        CharacterListView.PlayButtonClicked += OnStartGameClicked;
        TouchController.OnMenuSwipeEnd += OnSwipe;
        PauseMenuView.LevelsClicked += OnLevelsClicked;
    }

    private void OnDisable()
    {
        CharacterListView.PlayButtonClicked -= OnStartGameClicked;
        TouchController.OnMenuSwipeEnd -= OnSwipe;
        PauseMenuView.LevelsClicked -= OnLevelsClicked;
    }

    private void Start ()
    {
        levelButtons = GameObject.FindGameObjectsWithTag("levelbutton");
        levelLabels = GameObject.FindGameObjectsWithTag("levellabel");
    }

    private void OnSwipe(Vector2 swipeVec)
    {
        if (UIController.CurrentViewState == UIController.ViewState.LEVELCHOOSE)
        {
            // A swipe with x below -15 goes to the next page and one above 15 to the previous page.
            // Anything between does nothing.
            if (swipeVec.x < -15f && nextPageButton.activeInHierarchy)
            {
                NextPageButton();
            }
            else if (swipeVec.x > 15f && previousPageButton.activeInHierarchy)
            {
                PreviousPageButton();
            }
        }
    }

    public void NextPageButton ()
    {
        // The page must change and the buttons be renumbered before CheckUnlockedLevels, which
        // matches labels to levels using both.
        currentPage++;
        ChangeLevelNumbers(true);
        CheckUnlockedLevels(currentCharacter);
        CheckPageButtonVisibility();

        AudioController.Instance.PlayUIClickSound();
    }

    public void PreviousPageButton()
    {
        currentPage--;
        ChangeLevelNumbers(false);
        CheckUnlockedLevels(currentCharacter);
        CheckPageButtonVisibility();

        AudioController.Instance.PlayUIClickSound();
    }

    private void CheckPageButtonVisibility()
    {
        // Hides next on the last page and previous on the first, which keeps page changes within 1
        // to pageCount.
        if (currentPage == pageCount)
        {
            previousPageButton.SetActive(true);
            nextPageButton.SetActive(false);
        }
        else if (currentPage == 1)
        {
            nextPageButton.SetActive(true);
            previousPageButton.SetActive(false);
        }
        else
        {
            nextPageButton.SetActive(true);
            previousPageButton.SetActive(true);
        }
    }

    private void ChangeLevelNumbers(bool higher)
    {
        // Nine buttons per page, so each number moves by a full page; for example, 1 becomes 10
        // going forward.
        int direction = higher ? 9 : -9;

        foreach (GameObject button in levelButtons)
        {
            // The shown text is the only record of each button's level, so it must always parse as
            // an integer.
            int currentNumber = int.Parse(button.transform.Find("Number").GetComponent<Text>().text);
            button.transform.Find("Number").GetComponent<Text>().text = (currentNumber + direction).ToString();
        }
    }

    void OnStartGameClicked(int index)
    {
        currentCharacter = index;
        CheckUnlockedLevels(index);
    }

    void OnLevelsClicked()
    {
        CheckUnlockedLevels(currentCharacter);
    }

    void CheckUnlockedLevels(int characterIndex)
    {
        // Level data is indexed directly by level number.
        LevelSaveData[] levelData = (LevelSaveData[]) SaveLoadUtility.ReadSaveData("levelSaveData", -1);

        int highestLevelUnlocked = 0;
        int lowestLevelAvailable = 10000;
        foreach (GameObject button in levelButtons)
        {
            int levelIndex = int.Parse(button.transform.Find("Number").GetComponent<Text>().text);

            // highestLevelUnlocked
            if (levelData[levelIndex].highestScore > 0)
            {
                if (levelIndex > highestLevelUnlocked)
                {
                    highestLevelUnlocked = levelIndex;
                }
            }

            // lowestLevelAvailable
            if (levelIndex < lowestLevelAvailable)
            {
                lowestLevelAvailable = levelIndex;
            }
        }

        // If nothing on this page has a score, the level just before the page decides. On a page
        // of 10 to 18, a score on level 9 makes 9 the highest and unlocks level 10. Otherwise the
        // value stays 0, and only a level numbered 1 could be open.
        if (highestLevelUnlocked == 0)
        {
            if (levelData[lowestLevelAvailable - 1].highestScore > 0)
            {
                highestLevelUnlocked = lowestLevelAvailable - 1;
            }
        }

        foreach (GameObject button in levelButtons)
        {
            int levelIndex = int.Parse(button.transform.Find("Number").GetComponent<Text>().text);
            CheckHighestScoreForLevel(levelData, levelIndex);

            // A level is open when it is at most one past the highest scored level.
            if (levelIndex <= highestLevelUnlocked + 1)
            {
                button.transform.Find("Lock").GetComponent<Image>().enabled = false;
                button.GetComponent<Button>().interactable = true;
            }
            else
            {
                button.transform.Find("Lock").GetComponent<Image>().enabled = true;
                button.GetComponent<Button>().interactable = false;
            }

            // Per-level percentages indexed by character; the chosen character's value is used as
            // the stars' Image fill amount.
            float[] achievements = (float[])SaveLoadUtility.ReadSaveData("percentagePerCharacterIndex", levelIndex);

            button.transform.Find("Number/Stars").GetComponent<Image>().fillAmount = achievements[characterIndex];
         
        }
    }

    void CheckHighestScoreForLevel(LevelSaveData[] lvlData, int levelIndex)
    {
        int highestScore = lvlData[levelIndex].highestScore;
        float[] achievements = (float[])SaveLoadUtility.ReadSaveData("percentagePerCharacterIndex", levelIndex);

        // Finds the character with the highest percentage. The strict comparison keeps the first
        // one on ties, and index 0 stays chosen when no value is above 0.
        int bestCharacterIndex = 0;
        float max = 0f;
        int iter = 0;
        foreach (float f in achievements)
        {
            if (f > max)
            {
                max = f;
                bestCharacterIndex = iter;
            }
            iter++;
        }

        foreach (GameObject label in levelLabels)
        {
            // Only the last character of the label's name is read, as its slot on the page; for
            // example, slot 3 on page 2 matches level 3 + 18 - 9 = 12.
            int labelIndex = int.Parse(label.name.Substring(label.name.Length - 1));
            if (labelIndex + (currentPage * 9) - 9 == levelIndex)
            {
                // A label is shown only when the level's best score is above 1.
                if (highestScore > 1)
                {
                    label.SetActive(true);
                    label.transform.Find("Stars").GetComponent<Image>().fillAmount = max;
                    label.transform.Find("HighScore").GetComponent<Text>().text = highestScore.ToString();
                    // Sprites are offset by one from the percentage indexes, so percentage entry k
                    // uses characterImages[k - 1].
                    label.transform.Find("CharacterImage").GetComponent<Image>().sprite = characterImages[bestCharacterIndex - 1];
                }
                else
                {
                    label.SetActive(false);
                }
            }
        }
    }
}
