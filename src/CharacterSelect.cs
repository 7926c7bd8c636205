/*
 * Runs a character carousel that swipes and bottom-of-screen taps slide sideways, clamped to its
 * ends; the slide offset maps to a current index. When the index changes, the old item shrinks and
 * the new one grows. The play or buy buttons then follow the new item's lock state, the name
 * updates and OnCharacterChanged fires. A coin purchase deducts and saves the coin count, marks
 * the character owned and refreshes the lock tint on every list item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

[RequireComponent(typeof(RectTransform))]
public class CharacterSelect : MonoBehaviour {
    public delegate void CharacterChanged(int index);
    public static event CharacterChanged OnCharacterChanged;

    public List<CharacterListItem> characterItems = new List<CharacterListItem>();
    public Text buyWithCoinsButtonText;
    public Text buyWithCashButtonText;
    public Text characterNameText;

    public GameObject buyButtonsParent;
    public GameObject playButton;

    /// <summary>
    /// EnlargeCurrentCharacter grows the selected item to targetScale; ResetCurrentCharacterSize
    /// returns a deselected item to originalScale.
    /// </summary>
    Vector3 originalScale = Vector3.one;
    Vector3 targetScale = new Vector3(4, 4, 4);
    
    RectTransform rectTrans;
    /// <summary>
    /// Spacing between items in local units; each charMoveDelta step to the left selects the next
    /// item.
    /// </summary>
    float charMoveDelta = 50;
    float minLimit;
    float maxLimit;
    int currentCharacter;


    void OnEnable() {
        TouchController.OnMenuSwipe += OnSwipe;
        TouchController.OnMenuTap += OnTap;

        CharacterListView.BuyWithCoinsClicked += OnBuyWithCoinsClicked;
        PauseMenuView.BallChooseClicked += CheckCurrentCharacter;
    }

    void OnDisable() {
        TouchController.OnMenuSwipe -= OnSwipe;
        TouchController.OnMenuTap -= OnTap;

        CharacterListView.BuyWithCoinsClicked -= OnBuyWithCoinsClicked;
        PauseMenuView.BallChooseClicked -= CheckCurrentCharacter;
    }
    void Start() {
        rectTrans = GetComponent<RectTransform>();
        // Collects CharacterListItem children in sibling order, which fixes each item's list
        // position. This must run before the limit, lock and name calls below, which all read
        // characterItems.
        foreach (Transform child in transform) {
            CharacterListItem charObj = child.GetComponent<CharacterListItem>();
            if (charObj != null) {
                characterItems.Add(charObj);
            }
        }

        SetCharacterListLimits();

        StartCoroutine(EnlargeCurrentCharacter());

        CheckLockStatus();

        UpdateCharacterName();
    }

    void OnBuyWithCoinsClicked() {
        int coins = (int)SaveLoadUtility.ReadSaveData("coins", 0);
        // PurchaseSuccessful and the analytics event receive currentCharacter + 1, the list
        // position shifted by one.
        if (coins >= characterItems[currentCharacter].coinPrice) {
            coins -= characterItems[currentCharacter].coinPrice;
            SaveLoadUtility.UpdateSaveData("coins", 0, coins);
            SaveLoadUtility.RequestSave();
            StaticCanvasController.UpdateCoinsText(coins);

            PurchaseSuccessful(currentCharacter + 1);
            Analytics.CustomEvent("CharacterPurchase", new Dictionary<string, object> { { "Character", currentCharacter + 1 }, { "AppStarts", OnBoardingController.startCount } });
        } else {
            Debug.Log("Purchase failed, not enough coins");
        }
    }

    /// <summary>
    /// Saves characterIndex as owned, then re-tints every CharacterListItem in the scene and
    /// re-evaluates the buttons for the current item.
    /// </summary>
    public void PurchaseSuccessful(int characterIndex) {
        bool[] ownedCharacterArray = (bool[])SaveLoadUtility.ReadSaveData("ownedCharacters", 0);
        ownedCharacterArray[characterIndex] = true;
        SaveLoadUtility.UpdateSaveData("ownedCharacters", 0, ownedCharacterArray);
        SaveLoadUtility.RequestSave();

        CharacterListItem[] items = FindObjectsOfType<CharacterListItem>();
        foreach(CharacterListItem item in items) {
            item.CheckLockStatus();
        }
        CheckLockStatus();
    }

    /// <summary>
    /// Owned items show Play and locked items show the buy buttons; prices are refreshed only for
    /// locked items.
    /// </summary>
    void CheckLockStatus() {
        bool locked = characterItems[currentCharacter].locked;
        playButton.SetActive(!locked);
        buyButtonsParent.SetActive(locked);

        if (locked) {
            UpdatePricesOnButtons();
        }
    }

    void SetCharacterListLimits() {
        // Lets the list slide from 0 leftward to the last item. With 5 items, minLimit = -5*50 +
        // 50 = -200, where the last item sits centred.
        minLimit = -characterItems.Count * charMoveDelta + charMoveDelta;
        maxLimit = 0;
    }

    void ResetCurrentCharacterSize() {
        RectTransform charRectTrans = characterItems[currentCharacter].GetComponent<RectTransform>();
        charRectTrans.localScale = originalScale;
    }

    /// <summary>
    /// Moves the item to the last sibling slot so it draws above the others. It then scales the
    /// item 20% of the way to targetScale each frame until x exceeds 3.95. If the selection changes
    /// mid-animation, the item snaps back to originalScale and the loop stops.
    /// </summary>
    IEnumerator EnlargeCurrentCharacter() {
        bool looping = true;
        RectTransform charRectTrans = characterItems[currentCharacter].GetComponent<RectTransform>();
        charRectTrans.SetSiblingIndex(characterItems.Count - 1);
        int methodOriginalChar = currentCharacter;
        while (looping) {
            charRectTrans.localScale = Vector3.Lerp(charRectTrans.localScale, targetScale, 0.2f);
            if (charRectTrans.localScale.x > targetScale.x - 0.05f) {
                looping = false;
            }
            if (methodOriginalChar != currentCharacter) {
                charRectTrans.localScale = originalScale;
                looping = false;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void UpdatePricesOnButtons() {
        if (buyWithCashButtonText != null && buyWithCoinsButtonText != null) {
            buyWithCoinsButtonText.text = characterItems[currentCharacter].coinPrice + " C";
            buyWithCashButtonText.text = "EUR " + characterItems[currentCharacter].eurPrice.ToString("F2");

            // The coin button is the Button on the Text's parent. It is disabled while the saved
            // coins fall short of the price.
            int coins = (int)SaveLoadUtility.ReadSaveData("coins", 0);
            if (coins < characterItems[currentCharacter].coinPrice) {
                buyWithCoinsButtonText.transform.parent.GetComponent<Button>().interactable = false;
            } else {
                buyWithCoinsButtonText.transform.parent.GetComponent<Button>().interactable = true;
            }
        }
    }

    void UpdateCharacterName() {
        if (characterNameText != null) {
            characterNameText.text = characterItems[currentCharacter].charName;
        }
    }

    void OnTap(Vector2 pos) {
        // Only taps in the lowest fifth of the screen height are forwarded, and the tap position
        // itself is passed as the swipe vector.
        if(pos.y < Screen.height / 5f) {
            OnSwipe(pos);
        }
    }

    void OnSwipe(Vector2 swipeVector) {
        if (UIController.CurrentViewState == UIController.ViewState.CHARACTERS) {
            // Dividing by the canvas scaleFactor turns the swipe's screen-pixel x into canvas
            // units before the list moves.
            rectTrans.anchoredPosition += new Vector2(swipeVector.x / rectTrans.transform.parent.GetComponent<Canvas>().scaleFactor, 0);

            if (rectTrans.localPosition.x > maxLimit) {
                rectTrans.localPosition = new Vector3(maxLimit, rectTrans.localPosition.y, rectTrans.localPosition.z);
            } else if (rectTrans.localPosition.x < minLimit) {
                rectTrans.localPosition = new Vector3(minLimit, rectTrans.localPosition.y, rectTrans.localPosition.z);
            }
            // Index = (int)((x - 25) / -50), so the selection changes halfway between slots: x = 0
            // gives 0, x = -30 gives (int)1.1 = 1, x = -200 gives 4. The clamp above keeps x in
            // [minLimit, 0], so the index stays within the list.
            int newIndex = (int)(((rectTrans.localPosition.x - (charMoveDelta / 2)) / -charMoveDelta));
            if (newIndex != currentCharacter) {
                // The old item must be reset before currentCharacter changes, because
                // ResetCurrentCharacterSize reads it.
                ResetCurrentCharacterSize();
                currentCharacter = newIndex;
                StartCoroutine(EnlargeCurrentCharacter());
                CheckLockStatus();
                UpdateCharacterName();

                if (OnCharacterChanged != null) OnCharacterChanged(currentCharacter);
            }
        }
    }

    public void CheckCurrentCharacter() {
        // CurrentBall is taken as one-based; its slot is centred, and the index math rounds back
        // to CurrentBall - 1.
        rectTrans.localPosition = new Vector3((GameStateController.instance.CurrentBall - 1) * -charMoveDelta, rectTrans.localPosition.y, rectTrans.localPosition.z);
        int newIndex = (int)(((rectTrans.localPosition.x - (charMoveDelta / 2)) / -charMoveDelta));
        if (newIndex != currentCharacter) {
            ResetCurrentCharacterSize();
            currentCharacter = newIndex;
            StartCoroutine(EnlargeCurrentCharacter());
            CheckLockStatus();
            UpdateCharacterName();

            if (OnCharacterChanged != null) OnCharacterChanged(currentCharacter);
        }
    }

}
