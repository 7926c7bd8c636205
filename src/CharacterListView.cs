/*
 * Relays character-screen button presses as static events and tracks which character is current.
 * It takes changes from CharacterSelect while enabled and passes the stored index when Play is
 * pressed.
 */
using UnityEngine;

public class CharacterListView : MonoBehaviour
{
    public delegate void CharactersButtonAction();
    public static event CharactersButtonAction BackButtonClicked;
    public static event CharactersButtonAction BuyWithCoinsClicked;
    public static event CharactersButtonAction BuyWithCashClicked;

    public delegate void CharacterSelectAction(int index);
    public static event CharacterSelectAction PlayButtonClicked;

    /// <summary>
    /// Holds the received index plus one; the default 1 matches what index 0 would give.
    /// </summary>
    public int currentCharacterIndex = 1;

    private void OnEnable()
    {
        CharacterSelect.OnCharacterChanged += OnCharacterChanged;
    }

    private void OnDisable()
    {
        CharacterSelect.OnCharacterChanged -= OnCharacterChanged;
    }

    void OnCharacterChanged(int index)
    {
        // Shifts by one, so index 0 becomes 1 and index 3 becomes 4.
        currentCharacterIndex = (index + 1);

        AudioController.Instance.PlayUIClickSound();
    }

    /// <summary>
    /// Each button handler plays the click sound only when some listener is subscribed, so with
    /// none the press is silent.
    /// </summary>
    public void BuyWithCoinsUIClicked()
    {
        if (BuyWithCoinsClicked != null)
        {
            BuyWithCoinsClicked.Invoke();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void BuyWithCashUIClicked()
    {
        if (BuyWithCashClicked != null)
        {
            BuyWithCashClicked.Invoke();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void BackButtonUIClick()
    {
        if (BackButtonClicked != null)
        {
            BackButtonClicked.Invoke();
            AudioController.Instance.PlayUIClickSound();
        }
    }

    public void PlayButtonUIClick()
    {
        if(PlayButtonClicked != null)
        {
            PlayButtonClicked.Invoke(currentCharacterIndex);
            AudioController.Instance.PlayUIClickSound();
        }
    }
}
