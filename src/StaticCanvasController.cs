/*
 * Drives the HUD canvas that shows the coin total and the coin drop rate. On each coin pickup it
 * adds 20 coins to the save data, saves at once and refreshes the text. It also spawns a floating
 * "+ 20 C" animation with a sound, raises a lifetime pickup count kept in PlayerPrefs and sends an
 * analytics event. The static methods work through the first instance. Showing the black loading
 * overlay also hides it again after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class StaticCanvasController : MonoBehaviour {

    private int coinPickUps;
    string coinsTextEnding = " C";
    string multiplierTextEnding = "x";
    string multiplierTextStart = "Coin drop rate: ";

    [SerializeField] Text coinsText;
    [SerializeField] Text multiplierText;
    /// <summary>
    /// Set in Start, so the static methods fail if called before any instance has started.
    /// </summary>
    static StaticCanvasController instance;

    public GameObject giftAnimationPrefab;
    int coinPickUpAmount = 20;
    public GameObject LoadingBlack;

    string coinPickUpKey = "coinpickups";
	// Use this for initialization
	void Start () {
        if (instance == null) {
            instance = this;
        }
        // Reads coins that SaveLoadUtility loaded in its Awake.
        CheckCoinsFromSavedData ();
        coinPickUps = PlayerPrefs.GetInt (coinPickUpKey, 0);

        // The handler is removed again in OnDestroy.
        CoinBehaviour.CoinPicked += onCoinPicked;
    }

    void OnDestroy () {
        CoinBehaviour.CoinPicked -= onCoinPicked;
    }

    private void onCoinPicked(Vector3 position) {
        // Coins are not tied to a level, so index 0 is ignored; for example, 80 coins become 100.
        int currentCoins = (int)SaveLoadUtility.ReadSaveData ("coins", 0);
        currentCoins += coinPickUpAmount;
        SaveLoadUtility.UpdateSaveData ("coins", 0, currentCoins);
        // Saving on every pickup means coins are kept even if the app quits right after.
        SaveLoadUtility.RequestSave ();
        UpdateCoinsText (currentCoins);

        coinPickUpEffect (position);
        // Lifetime pickups across sessions, separate from the coin balance.
        coinPickUps++;
        PlayerPrefs.SetInt (coinPickUpKey, coinPickUps);
        Dictionary<string,object> eventParams = new Dictionary<string, object>();
        eventParams.Add ("PickUpCount", coinPickUps);
        eventParams.Add ("Level", GameStateController.instance.CurrentLevel);
        // Ties the event to the level and to how many times the app has been started.
        eventParams.Add ("AppStarts", OnBoardingController.startCount);

        Analytics.CustomEvent ("CoinPickUp", eventParams);
    }

    private void coinPickUpEffect(Vector3 position) {
        GameObject giftAnimation =Instantiate (giftAnimationPrefab);
        // The text comes from coinPickUpAmount, so changing that field changes the label too.
        giftAnimation.transform.GetComponentInChildren <Text> ().text = "+ " + coinPickUpAmount + " C";
        giftAnimation.transform.localScale = Vector3.one;
        giftAnimation.transform.position = position;
        // The animation is removed after 3 seconds.
        Destroy (giftAnimation, 3);
        FindObjectOfType<AudioController> ().PlayGotCoinsSound ();
    }

    void CheckCoinsFromSavedData() {
        // The -1 level index is ignored for "coins".
        int current = (int)SaveLoadUtility.ReadSaveData ("coins", -1);
        UpdateCoinsText (current);
    }

    public static void UpdateCoinsText(int newValue) {
        instance.coinsText.text = newValue.ToString () + instance.coinsTextEnding;
    }

    public static void UpdateCoinMultiplierText() {
        // Shows the start text, then the value, then "x".
        instance.multiplierText.text = instance.multiplierTextStart + CoinDropController.DropRateMultiplier.ToString () + instance.multiplierTextEnding;
    }

    public static void SetLoadingBlack(bool visible) {
        instance.LoadingBlack.SetActive (visible);
        if (visible) {
            // Only showing starts the timer; hiding takes effect at once.
            instance.StartCoroutine (instance.DelayLoadingBlackAway());
        }

    }

    IEnumerator DelayLoadingBlackAway() {
        yield return new WaitForSeconds (1f);
        LoadingBlack.SetActive (false);
    }
}
