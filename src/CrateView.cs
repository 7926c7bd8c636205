/*
 * Turns the crate screen's back, buy and play button clicks into static events, then plays the UI
 * click sound once the listeners have run.
 */
using UnityEngine;

public class CrateView : MonoBehaviour
{
    public delegate void ButtonAction();

    public static event ButtonAction BackButtonClicked;
    public static event ButtonAction BuyButtonClicked;
    public static event ButtonAction PlayButtonClicked;

    /// <summary>
    /// If no one is subscribed, the click does nothing and no sound plays; a handler that throws
    /// also skips the sound.
    /// </summary>
    public void BackButtonUIClick()
    {
        if (BackButtonClicked != null)
        {
            BackButtonClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void BuyButtonUIClicked()
    {
        if (BuyButtonClicked != null)
        {
            BuyButtonClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void PlayButtonUIClicked()
    {
        if (PlayButtonClicked != null)
        {
            PlayButtonClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
