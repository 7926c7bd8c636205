using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelEndUIController : MonoBehaviour
{
    public GameObject bottomButtonsParent;
    public GameObject popUpsParent;

    public Image starFillImage;
    public Text scoreText;

    private int previousScore;

    AudioController audioController;

    void OnEnable()
    {
        PortalBehaviour.PortalEntered += OnPortalEntered;
        audioController = FindObjectOfType<AudioController>();
    }
    void OnDisable()
    {
        PortalBehaviour.PortalEntered -= OnPortalEntered;
    }
    void OnPortalEntered()
    {
        popUpsParent.GetComponent<Animator>().Play("RollIn");
        bottomButtonsParent.GetComponent<Animator>().Play("RollIn");
        CountScore();
    }

    /// <summary>
    /// Score is the collected brush total against 66% of the level's total, so collecting two
    /// thirds gives percentage 1.0. With 10 of 15: 100/(0.66*150)≈1.01 and score ≈151.
    /// </summary>
    void CountScore()
    {
        float cyan = BrushController.instance.CurrentBrushAmounts.x;
        float magenta = BrushController.instance.CurrentBrushAmounts.y;
        float green = BrushController.instance.CurrentBrushAmounts.z;
        float totalColors = BrushController.instance.brushesPerLevel[GameStateController.instance.CurrentLevel].x +
                            BrushController.instance.brushesPerLevel[GameStateController.instance.CurrentLevel].y +
                            BrushController.instance.brushesPerLevel[GameStateController.instance.CurrentLevel].z;

        float totalAcquired = cyan + magenta + green;
        // A zero total is raised to 1, so the score is never 0. If totalColors is 0, the division
        // gives infinity or NaN.
        if (totalAcquired <= 0)
            totalAcquired = 1;

        totalAcquired *= 10;
        totalColors *= 10;
        float levelPercentage = totalAcquired / (0.66f * totalColors);
        int levelScore = (int)(levelPercentage * (totalColors));

        // Records are stored per level and per ball index. Each is overwritten only when the new
        // value is higher.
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
        if(levelScore > highestScore)
        {
            SaveLoadUtility.UpdateSaveData("highestScore", GameStateController.instance.CurrentLevel, levelScore);
            SaveLoadUtility.UpdateSaveData("highestPercentage", GameStateController.instance.CurrentLevel, levelPercentage);
            needsSave = true;
        }

        if(needsSave)
        {
            SaveLoadUtility.RequestSave();
        }

        // Star thresholds match the fill: above 0.99 gives 3 stars, above 0.66 gives 2, otherwise
        // 1.
        if(levelPercentage > 0.99f)
        {
            audioController.PlayStarsAchievedSound(3);
        }
        else if(levelPercentage > 0.66f)
        {
            audioController.PlayStarsAchievedSound(2);
        }
        else
        {
            audioController.PlayStarsAchievedSound(1);
        }

        StartCoroutine(StarFillAnimation(levelPercentage, totalColors, levelScore));
    }

    /// <summary>
    /// Animates the fill and the counting score from 0 up to percentage. Higher star counts animate
    /// more slowly, taking about 4, 3 or 2 seconds.
    /// </summary>
    IEnumerator StarFillAnimation(float percentage, float maxScore, int finalScore)
    {
        starFillImage.fillAmount = 0;

        bool looping = true;
        float fillProgress = 0.0f;
        float fillPercentage = 0.0f;
        previousScore = 0;
        while (looping)
        {
            fillPercentage = Mathf.Lerp(0.0f, percentage, fillProgress);

            if(percentage > 0.99f)
            {
                fillProgress += Time.deltaTime / 4.0f;
            }
            else if (percentage > 0.66f)
            {
                fillProgress += Time.deltaTime / 3.0f;
            }
            else
            {
                fillProgress += Time.deltaTime / 2.0f;
            }

            // Percentage can exceed 1, so fillAmount is clamped and the score keeps counting past
            // a full bar.
            if (fillPercentage <= 1.0f)
            {
                starFillImage.fillAmount = fillPercentage;
            }
            else
            {
                starFillImage.fillAmount = 1.0f;
            }

            // The float equality rarely holds. The loop really ends on fillPercentage >=
            // percentage, which is reached once fillProgress hits 1.
            if (fillPercentage * maxScore == finalScore || fillPercentage >= percentage)
            {
                looping = false;
            }
            int currentScore = (int)(maxScore * fillPercentage);
            if (currentScore != previousScore)
            {
                scoreText.text = currentScore.ToString();
                previousScore = currentScore;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
