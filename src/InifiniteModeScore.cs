/*
 * Tracks the endless-mode score from the ball's furthest x position. When the player dies, it
 * saves a new per-character best and shows a pop-up if the score beats any entry of the global top
 * list. The score and the checked flag are static, so they outlive this component: Start first
 * settles a previous run's score that was not checked at death, then resets both for the new run.
 */
using UnityEngine;
using UnityEngine.UI;

public class InifiniteModeScore : MonoBehaviour
{
    public Text scoreText;
    public Text highScoreText;
    public Text allTimeBestText;

    public GameObject NewGlobalHighScorePopUp;

    private int currentScorePosition;
    /// <summary>
    /// Static so the last run's score survives into the next instance's Start.
    /// </summary>
    private static int currentScore = 0;
    private float scorePerUnit = 2f;

    /// <summary>
    /// Set when death has already checked the score, so Start skips checking it again.
    /// </summary>
    static bool highscoreChecked;

    void Start()
    {
        HazardBehaviour.PlayerKilled += OnPlayerKilled;
        PopulateHighScoreUI();

       if (!highscoreChecked)
       {
            CheckHighScore(currentScore);
       }

        currentScore = 0;
        highscoreChecked = false;
    }

    private void OnDestroy()
    {
        HazardBehaviour.PlayerKilled -= OnPlayerKilled;
    }

    void Update()
    {
        // Getting current score
        CheckScore();
    }

    private void OnPlayerKilled(GameObject killer)
    {
        CheckHighScore(currentScore);
        highscoreChecked = true;
    }

    private void CheckScore()
    {
        if (GameStateController.instance.currentBallObject != null)
        {
            // Two units of x per point, counted from x = 5 and truncated; for example, x = 25
            // gives 10. The score only rises, so moving back never lowers it.
            currentScorePosition = (int)((GameStateController.instance.currentBallObject.transform.position.x - 5) / scorePerUnit);
            if (currentScorePosition > currentScore)
            {
                currentScore = currentScorePosition;
                scoreText.text = currentScore.ToString();
            }
        }
    }

    private void CheckHighScore(int finalScore)
    {
        // local highscore
        int[] highscores = (int[])SaveLoadUtility.ReadSaveData("scorePerCharacterIndex", 0);

        // Best scores are stored per character index and looked up by the selected ball.
        if (highscores[GameStateController.instance.CurrentBall] < finalScore)
        {
            highScoreText.text = currentScore.ToString();
            highscores[GameStateController.instance.CurrentBall] = finalScore;
            SaveLoadUtility.UpdateSaveData("scorePerCharacterIndex", 0, highscores);
            SaveLoadUtility.RequestSave();
        }

        // global highscore
        if (HighScoreComms.TopPlayers.Count > 0)
        {
            bool newGlobalHighScore = false;
            // Beating any single listed score is enough, not only the top one; the listed scores
            // are parsed from strings.
            foreach (TopPlayer player in HighScoreComms.TopPlayers)
            {
                if (finalScore > int.Parse(player.score))
                {
                    newGlobalHighScore = true;
                }
            }

            if (newGlobalHighScore)
            {
                NewGlobalHighScorePopUp.SetActive(true);
                FindObjectOfType<HighScoreController>().newHighScore = finalScore;
            }
        }
    }

    private void PopulateHighScoreUI()
    {
        int[] highscores = (int[])SaveLoadUtility.ReadSaveData("scorePerCharacterIndex", 0);

        int highestScore = 0;
        int currentCharacterHighScore = highscores[GameStateController.instance.CurrentBall];

        highScoreText.text = currentCharacterHighScore.ToString();

        // The all-time best is the largest stored score across all characters, or 0 if none is
        // positive.
        foreach (int score in highscores)
        {
            if (score > highestScore)
            {
                highestScore = score;
            }
        }

        allTimeBestText.text = highestScore.ToString();
    }
}
