/*
 * Publishes main menu button presses for start, infinite mode, characters, settings and the crate
 * as static events with no arguments. Menu logic can subscribe without holding a reference to this
 * view.
 */
using UnityEngine;

public class MainMenuView : MonoBehaviour
{
    public delegate void MenuButtonAction();

    public static event MenuButtonAction StartGameClicked;
    public static event MenuButtonAction InfiniteClicked;
    public static event MenuButtonAction CharactersMenuClicked;
    public static event MenuButtonAction SettingsClicked;
    public static event MenuButtonAction CrateClicked;

    /// <summary>
    /// The null check is needed because invoking an event with no subscribers throws; with none,
    /// the click is ignored and no sound plays.
    /// </summary>
    public void StartGameUIClick()
    {
        if (StartGameClicked != null)
        {
            StartGameClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void InfiniteUIClick()
    {
        if (InfiniteClicked != null)
        {
            InfiniteClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void CharactersMenuUIClick()
    {
        if (CharactersMenuClicked != null)
        {
            CharactersMenuClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void SettingsUIClick()
    {
        if (SettingsClicked != null)
        {
            SettingsClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    /// <summary>
    /// Several subscribers run in the order they subscribed, and the single click sound plays after
    /// them.
    /// </summary>
    public void CrateUIClick()
    {
        if (CrateClicked != null)
        {
            CrateClicked();
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
