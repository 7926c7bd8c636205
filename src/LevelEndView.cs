/*
 * Exposes the level-end screen's buttons as static parameterless events: replay, next level, main
 * menu, spending coins, two kinds of ad and a free gift. Each UI handler invokes its event and
 * then plays the click sound. When nobody is subscribed it skips both, so the button gives no
 * feedback until a listener attaches.
 */
using UnityEngine;

public class LevelEndView : MonoBehaviour
{
    public delegate void ButtonAction();

    public static event ButtonAction ReplayClicked;
    public static event ButtonAction NextLevelClicked;
    public static event ButtonAction MainMenuClicked;
    /// <summary>
    /// The coin, ad and gift events carry no data, so this view only reports which button was
    /// pressed.
    /// </summary>
    public static event ButtonAction UseCoinsClicked;
    public static event ButtonAction WatchUnityAdClicked;
    public static event ButtonAction WatchAdMobAdClicked;
    public static event ButtonAction FreeGiftClicked;

    public void ReplayUIClicked()
    {
        if (ReplayClicked != null)
        {
            ReplayClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void NextLevelUIClicked()
    {
        if (NextLevelClicked != null)
        {
            NextLevelClicked();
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

    public void UseCoinsUIClicked()
    {
        if (UseCoinsClicked != null)
        {
            UseCoinsClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void WatchUnityAdUIClicked()
    {
        if (WatchUnityAdClicked != null)
        {
            WatchUnityAdClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    /// <summary>
    /// As in every handler here, the sound plays only after all subscribers return, so a subscriber
    /// that throws also silences the click.
    /// </summary>
    public void WatchAdMobAdUIClicked()
    {
        if (WatchAdMobAdClicked != null)
        {
            WatchAdMobAdClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void FreeGiftUIClicked()
    {
        if (FreeGiftClicked != null)
        {
            FreeGiftClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
