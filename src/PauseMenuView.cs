/*
 * Forwards pause menu presses for resume, ball choice, levels and main menu to static events, and
 * plays the UI click sound after the subscribers have handled each one.
 */
using UnityEngine;

public class PauseMenuView : MonoBehaviour
{
    public delegate void ResumeAction();

    public delegate void BallChooseAction();

    public delegate void MainMenuAction();

    public static event ResumeAction ResumeClicked;
    public static event BallChooseAction BallChooseClicked;
    /// <summary>
    /// LevelsClicked uses the BallChooseAction delegate type, and both are parameterless void
    /// delegates, so a subscriber needs only a method with no arguments.
    /// </summary>
    public static event BallChooseAction LevelsClicked;
    public static event MainMenuAction MainMenuClicked;

    /// <summary>
    /// Resume reaches subscribers only through this event, so with none subscribed the button does
    /// nothing.
    /// </summary>
    public void ResumeUIClicked()
    {
        if (ResumeClicked != null)
        {
            ResumeClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void BallChooseUIClicked()
    {
        if (BallChooseClicked != null)
        {
            BallChooseClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void LevelsUIClicked()
    {
        if (LevelsClicked != null)
        {
            LevelsClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void MainMenuUIClicked()
    {
        if (MainMenuClicked != null)
        {
            MainMenuClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
