/*
 * Sells a random unowned character for 100 coins through the crate view. Opening the view sets up
 * the buy button and either the not-enough-coins or the all-owned notice. Buying runs OpenCrate,
 * which plays the open animation, picks and saves the new character, shows a copy of its list item
 * on the crate canvas and deducts the coins. Play hands the new character's index to
 * CharacterListView, and both back and play tear the display down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class CrateController : MonoBehaviour {
    public GameObject crate;
    public GameObject buyButton;
    public GameObject playButton;
    public GameObject backButton;
    public GameObject allOwnedInfo;
    public GameObject notEnoughCashInfo;
    public Canvas crateCanvas;
    public Text newCharName;
    public Image charNameBG;
    public ParticleSystem burstParticles;
    public ParticleSystem idleParticles;

    GameObject openedCharacter;

    private void OnEnable() {
        CrateView.BackButtonClicked += OnBackButtonClicked;
        CrateView.BuyButtonClicked += OnBuyButtonClicked;
        CrateView.PlayButtonClicked += OnPlayButtonClicked;
        MainMenuView.CrateClicked += OnCrateViewOpened;
        LevelEndView.UseCoinsClicked += OnCrateViewOpened;
    }

    private void OnDisable() {
        CrateView.BackButtonClicked -= OnBackButtonClicked;
        CrateView.BuyButtonClicked -= OnBuyButtonClicked;
        CrateView.PlayButtonClicked -= OnPlayButtonClicked;
        MainMenuView.CrateClicked -= OnCrateViewOpened;
        LevelEndView.UseCoinsClicked -= OnCrateViewOpened;
    }

    /// <summary>
    /// Without 100 coins it returns early and leaves allOwnedInfo untouched; otherwise the
    /// ownership check can still hide the buy button.
    /// </summary>
    void OnCrateViewOpened() {
        if (EnoughCash()) {
            buyButton.SetActive(true);
            notEnoughCashInfo.SetActive(false);
        } else {
            buyButton.SetActive(false);
            notEnoughCashInfo.SetActive(true);
            return;
        }

        if (OwnsAllCharacters()) {
            buyButton.SetActive(false);
            allOwnedInfo.SetActive(true);
            Analytics.CustomEvent("AllCharactersOwned", new Dictionary<string, object> { { "AppStarts", OnBoardingController.startCount } });
        } else {
            buyButton.SetActive(true);
            allOwnedInfo.SetActive(false);
        }
    }

    void OnBackButtonClicked() {
        ExitNewCharacterView();
    }

    void OnBuyButtonClicked() {
        // Back stays hidden until OpenCrate finishes its sequence.
        backButton.SetActive(false);
        StartCoroutine(OpenCrate());
    }

    void OnPlayButtonClicked() {
        // Reads characterIndex from the displayed copy before ExitNewCharacterView destroys it.
        crateCanvas.enabled = false;
        CharacterListView charView = FindObjectOfType<CharacterListView>();
        if (charView != null) {
            if (openedCharacter != null) {
                CharacterListItem charInfo = openedCharacter.GetComponent<CharacterListItem>();
                if (charInfo != null) {
                    charView.currentCharacterIndex = charInfo.characterIndex;
                } else {
                    Debug.Log("Opened character has no char info component when trying to play from crate view");
                }
            } else {
                Debug.Log("Opened character = null when trying to play from crate view");
            }
        } else {
            Debug.Log("Character view = null when trying to play from crate view");
        }
        ExitNewCharacterView();
    }

    /// <summary>
    /// Draws indexes in 0..items.Length until an unowned one turns up, then saves it as owned. The
    /// loop ends only if some index is unowned, which OpenCrate checks first through
    /// OwnsAllCharacters.
    /// </summary>
    int RaffleContentsOfCrate() {
        bool[] ownedCharacterArray = (bool[])SaveLoadUtility.ReadSaveData("ownedCharacters", 0);
        CharacterListItem[] items = FindObjectsOfType<CharacterListItem>();
        int charCount = items.Length + 1;
        int newCharacterIndex = Random.Range(0, charCount);
        while (ownedCharacterArray[newCharacterIndex]) {
            newCharacterIndex = Random.Range(0, charCount);
        }
        ownedCharacterArray[newCharacterIndex] = true;
        SaveLoadUtility.UpdateSaveData("ownedCharacters", 0, ownedCharacterArray);
        SaveLoadUtility.RequestSave();
        return newCharacterIndex;
    }

    bool EnoughCash() {
        int coins = (int)SaveLoadUtility.ReadSaveData("coins", 0);
        if (coins >= 100) {
            return true;
        } else return false;
    }

    /// <summary>
    /// Checks indexes 0 through items.Length of the saved array, one more than the number of list
    /// items in the scene.
    /// </summary>
    public static bool OwnsAllCharacters() {
        bool[] ownedCharacterArray = (bool[])SaveLoadUtility.ReadSaveData("ownedCharacters", 0);
        CharacterListItem[] items = FindObjectsOfType<CharacterListItem>();
        int charCount = items.Length + 1;
        for (int i = 0; i < charCount; i++) {
            if (!ownedCharacterArray[i]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Subtracts the fixed 100-coin price without a balance check, so EnoughCash must be true
    /// first; then saves and refreshes the coin display.
    /// </summary>
    void PaymentHandler() {
        int coins = (int)SaveLoadUtility.ReadSaveData("coins", 0);
        coins -= 100;
        SaveLoadUtility.UpdateSaveData("coins", 0, coins);
        SaveLoadUtility.RequestSave();
        StaticCanvasController.UpdateCoinsText(coins);
    }

    void CrateOpenAnimation() {
        crateCanvas.GetComponent<Animator>().Play("Open");
    }

    /// <summary>
    /// Unlocks and whitens the list item whose characterIndex matches, clones it onto the crate
    /// canvas centred at 4x scale, and shows its name. If several items match, openedCharacter
    /// keeps the last clone.
    /// </summary>
    void NewCharacterAnimation(int index) {
        CharacterSelect charSelect = FindObjectOfType<CharacterSelect>();
        if (charSelect != null) {
            foreach (CharacterListItem child in charSelect.characterItems) {
                if (child.characterIndex == index) {
                    child.locked = false;
                    child.GetComponent<Image>().color = Color.white;
                    openedCharacter = Instantiate(child.gameObject);
                }
            }
            openedCharacter.transform.SetParent(crateCanvas.transform);
            openedCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            openedCharacter.transform.localScale = new Vector3(4, 4, 4);
            openedCharacter.GetComponent<Image>().enabled = true;
            openedCharacter.GetComponent<Image>().color = Color.white;
            CharacterListItem charInfo = openedCharacter.GetComponent<CharacterListItem>();
            if(charInfo != null) {
                newCharName.text = charInfo.charName;
                newCharName.enabled = true;
                charNameBG.enabled = true;
            }
        }
    }

    /// <summary>
    /// Restores the pre-purchase view: buy shown, play hidden, idle particles stopped, crate image
    /// back and the displayed clone destroyed.
    /// </summary>
    void ExitNewCharacterView() {
        newCharName.enabled = false;
        charNameBG.enabled = false;
        buyButton.SetActive(true);
        playButton.SetActive(false);
        idleParticles.Stop();
        crate.GetComponent<Image>().enabled = true;
        if (openedCharacter != null) {
            Destroy(openedCharacter);
        }
    }

    /// <summary>
    /// The 2.2 s wait lets the Open animation play before the crate image hides and 10 burst
    /// particles fire. RaffleContentsOfCrate saves the new ownership before PaymentHandler charges
    /// the coins.
    /// </summary>
    IEnumerator OpenCrate() {
        if (EnoughCash() && !OwnsAllCharacters()) {
            buyButton.SetActive(false);
            CrateOpenAnimation();

            yield return new WaitForSeconds(2.2f);
            crate.GetComponent<Image>().enabled = false;
            burstParticles.Emit(10);
            yield return new WaitForSeconds(0.1f);

            idleParticles.Play();
            int newCharacterIndex = RaffleContentsOfCrate();
            NewCharacterAnimation(newCharacterIndex);
            PaymentHandler();

            playButton.SetActive(true);
            backButton.SetActive(true);
            Analytics.CustomEvent("CrateOpened", new Dictionary<string, object> { { "Character", newCharacterIndex }, { "AppStarts", OnBoardingController.startCount } });
        } else {
            Debug.Log("Not enough cash to make purchase or all characters already owned");
        }

        yield return null;
    }
}
