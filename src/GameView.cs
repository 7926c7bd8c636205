/*
 * Relays in-game button clicks for replay, the pause menu, a brush toggle and four brush choices
 * to static events, so other scripts can subscribe without holding a reference to this component.
 * Each handler raises its event first. It plays the click sound through the AudioController
 * singleton only when at least one subscriber exists.
 */
using UnityEngine;

public class GameView : MonoBehaviour
{
    public delegate void ReplayAction();

    public delegate void PauseMenuAction();

    public delegate void BrushAction();

    public static event ReplayAction ReplayClicked;

    public static event PauseMenuAction PauseMenuClicked;

    public static event BrushAction BrushButtonClicked;

    /// <summary>
    /// The four brush-choice events share the parameterless BrushAction signature, so a listener
    /// learns which brush was picked only from the event it subscribed to.
    /// </summary>
    public static event BrushAction CyanBrushClicked;

    public static event BrushAction MagentaBrushClicked;

    public static event BrushAction GreenBrushClicked;

    public static event BrushAction CameraBrushClicked;

    /// <summary>
    /// Because the events are static, one click reaches every subscriber no matter which GameView
    /// raised it, and subscribers stay attached until they unsubscribe.
    /// </summary>
    public void ReplayUIClick()
    {
        if (ReplayClicked != null)
        {
            ReplayClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void PauseMenuUIClick()
    {
        if (PauseMenuClicked != null)
        {
            PauseMenuClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void BrushButtonUIClick()
    {
        if (BrushButtonClicked != null)
        {
            BrushButtonClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void CyanBrushButtonUIClick()
    {
        if (CyanBrushClicked != null)
        {
            CyanBrushClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void MagentaBrushButtonUIClick()
    {
        if (MagentaBrushClicked != null)
        {
            MagentaBrushClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void GreenBrushButtonUIClick()
    {
        if (GreenBrushClicked != null)
        {
            GreenBrushClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void CameraBrushUIClick()
    {
        if (CameraBrushClicked != null)
        {
            CameraBrushClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
