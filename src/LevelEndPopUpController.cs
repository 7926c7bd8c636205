using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the row of pop-ups shown when the portal is entered. addedCount tracks how many are live
/// so the background Image can be hidden when the row is empty.
/// </summary>
public class LevelEndPopUpController : MonoBehaviour
{
    public GameObject specialOfferPrefab;
    public GameObject watchAdPrefab;
    public GameObject useCoinsPrefab;
    public GameObject freeGiftPrefab;
    public GameObject adTimerPrefab;
    public GameObject tipPrefab;
    public GameObject giftAnimationPrefab;
    public GameObject coinsReceivedPrefab;
    public GameObject adForDropRatePrefab;

    [HideInInspector]
    public bool LastWasSpecialOffer;

    GameObject giftReference;
    GameObject adReference;
    GameObject adMobAdReference;
    GameObject offerReference;
    GameObject useCoinsReference;
    GameObject adTimerReference;

    DateTime lastFreeGiftTime;
    DateTime lastUnityAdShowTime;
    DateTime lastAdMobAdShowTime;

    int addedCount;

    int minutesPerUnityAd = 15;
    int minutesPerAdMobAd = 10;
    int minutesPerGift = 3;

    string unityAdTimeKey = "unityadtime";
    string adMobAdTimeKey = "admobadtime";
    string giftTimeKey = "gifttime";

    bool drawLessTipShown;
    bool firstGiftShown;

    void Start ()
    {
        // Ten minutes back, so a first launch finds the 3-minute gift already due. Units whose
        // wait is longer than ten minutes are still on cooldown.
        DateTime initialDate = DateTime.Now.AddMinutes(-10);
        // On a first start all three timestamps are overwritten, so any stored values are
        // discarded.
        if(OnBoardingController.firstStart)
        {
            PlayerPrefs.SetString(giftTimeKey,initialDate.ToBinary().ToString());
            PlayerPrefs.SetString(unityAdTimeKey, initialDate.ToBinary().ToString());
            PlayerPrefs.SetString(adMobAdTimeKey, initialDate.ToBinary().ToString());
        }

        // Times are stored as DateTime.ToBinary strings. A stored value that is not a number makes
        // Convert.ToInt64 throw.
        lastFreeGiftTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(giftTimeKey, initialDate.ToBinary().ToString())));
        lastUnityAdShowTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(unityAdTimeKey, initialDate.ToBinary().ToString())));
        lastAdMobAdShowTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(adMobAdTimeKey, initialDate.ToBinary().ToString())));
    }

    void OnEnable()
    {
        PortalBehaviour.PortalEntered += OnPortalEntered;
        LevelEndView.FreeGiftClicked += OnFreeGiftClicked;
        LevelEndView.WatchUnityAdClicked += OnWatchUnityAdClicked;
        LevelEndView.WatchAdMobAdClicked += OnWatchAdMobAdClicked;
    }
    void OnDisable()
    {
        PortalBehaviour.PortalEntered -= OnPortalEntered;
        LevelEndView.FreeGiftClicked -= OnFreeGiftClicked;
        LevelEndView.WatchUnityAdClicked -= OnWatchUnityAdClicked;
        LevelEndView.WatchAdMobAdClicked -= OnWatchAdMobAdClicked;
    }

    /// <summary>
    /// Adds coins, saves, plays the gift animation and reward pop-up, then may add a Use Coins
    /// offer if the new balance reaches 100.
    /// </summary>
    public void RewardPlayer(int coinAmount)
    {
        int coins = (int)SaveLoadUtility.ReadSaveData("coins", 0);
        coins += coinAmount;
        SaveLoadUtility.UpdateSaveData("coins", 0, coins);
        SaveLoadUtility.RequestSave();
        StaticCanvasController.UpdateCoinsText(coins);

        GameObject animation = Instantiate(giftAnimationPrefab);
        animation.transform.GetComponentInChildren<Text>().text = "+ " + coinAmount + " C";
        animation.transform.localScale = Vector3.one;
        // This needs a PortalBehaviour in the scene, or the lookup returns null and the call
        // throws.
        animation.transform.position = FindObjectOfType<PortalBehaviour>().transform.position;
        Destroy(animation, 3.0f);
        OpenRewardPopUp(coinAmount+" C");


        // The check on useCoinsReference stops a second Use Coins entry when one was already added
        // this round.
        if (useCoinsReference == null && (int)SaveLoadUtility.ReadSaveData("coins", 0) >= 100 && 
            !CrateController.OwnsAllCharacters())
        {
            useCoinsReference = Instantiate(useCoinsPrefab);
            useCoinsReference.transform.SetParent(transform);
            useCoinsReference.transform.localScale = Vector3.one;
            useCoinsReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(FindObjectOfType<LevelEndView>().UseCoinsUIClicked);
            addedCount++;
        }

        // With nothing left in the row, the background is hidden, so no empty panel stays on
        // screen.
        if(addedCount == 0)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
        }
    }

    public void OpenRewardPopUp(string rewardText)
    {
        GameObject popup = Instantiate(coinsReceivedPrefab);
        popup.transform.Find("CoinAmount").GetComponent<Text>().text = rewardText;
        // The pop-up is parented two levels up, so it sits outside this row's layout and is sized
        // to the full screen.
        popup.transform.SetParent(transform.parent.parent);
        popup.transform.localScale = Vector3.one;
        popup.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        popup.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        popup.GetComponentInChildren<Button>().onClick.AddListener(() => DestroyGameObject(popup));
        FindObjectOfType<AudioController>().PlayGotCoinsSound();
        StaticCanvasController.UpdateCoinMultiplierText();
    }

    void DestroyGameObject(GameObject obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// The reward and the timestamp reset run only while a gift entry exists. The counter and
    /// analytics event still fire on every click.
    /// </summary>
    void OnFreeGiftClicked()
    {
        if(giftReference != null)
        {
            PlayerPrefs.SetString(giftTimeKey, DateTime.Now.ToBinary().ToString());
            lastFreeGiftTime = DateTime.Now;
            Destroy(giftReference);
            // Decrement before RewardPlayer, since RewardPlayer reads addedCount to toggle the
            // background.
            addedCount--;

            RewardPlayer(20);
        }

        int giftCount = PlayerPrefs.GetInt("gifts", 0);
        giftCount++;
        PlayerPrefs.SetInt("gifts", giftCount);

        var data = new Dictionary<string, object>();
        data.Add("ReceiveTimes", giftCount);
        data.Add("AppStarts", OnBoardingController.startCount);
        Analytics.CustomEvent("GiftReceived", data);

        if (addedCount == 0)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// The timestamp is stored as soon as the click arrives, so the 15-minute cooldown counts from
    /// the click, not from ad completion.
    /// </summary>
    void OnWatchUnityAdClicked()
    {
        if(adReference != null)
        {
            lastUnityAdShowTime = DateTime.Now;
            PlayerPrefs.SetString(unityAdTimeKey, DateTime.Now.ToBinary().ToString());
            Destroy(adReference);
            addedCount--;
        }

        int adCount = PlayerPrefs.GetInt("adwatches", 0);
        adCount++;
        PlayerPrefs.SetInt("adwatches", adCount);

        var data = new Dictionary<string, object>();
        data.Add("WatchTimes", adCount);
        data.Add("AppStarts", OnBoardingController.startCount);
        Analytics.CustomEvent("UnityAdWatched", data);

        if (addedCount == 0)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
        }
    }

    void OnWatchAdMobAdClicked()
    {
        if (adMobAdReference != null)
        {
            lastAdMobAdShowTime = DateTime.Now;
            PlayerPrefs.SetString(adMobAdTimeKey, DateTime.Now.ToBinary().ToString());
            Destroy(adMobAdReference);
            addedCount--;
        }

        int adCount = PlayerPrefs.GetInt("admobadwatches", 0);
        adCount++;
        PlayerPrefs.SetInt("admobadwatches", adCount);

        var data = new Dictionary<string, object>();
        data.Add("WatchTimes", adCount);
        data.Add("AppStarts", OnBoardingController.startCount);
        Analytics.CustomEvent("AdMobAdWatched", data);

        if (addedCount == 0)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
        }
    }

    void OnSpecialOfferClicked()
    {
        // The offer is destroyed at end of frame, not here, likely so its other click listener on
        // the same button still runs first.
        addedCount--;
        StartCoroutine(DelayOfferDestroy());

        var data = new Dictionary<string, object>();
        data.Add("AppStarts", OnBoardingController.startCount);
        Analytics.CustomEvent("SpecialOfferClicked", data);

        if (addedCount == 0)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// The offer is removed one frame later. offerReference is cleared so a repeat call does
    /// nothing.
    /// </summary>
    IEnumerator DelayOfferDestroy()
    {
        yield return new WaitForEndOfFrame();
        if(offerReference != null)
        {
            Destroy(offerReference);
            offerReference = null;
        }
    }

    void OnPortalEntered()
    {
        DestroyChildren();
        AddPopUps();
    }

    /// <summary>
    /// Order matters. A special offer (1 in 6 once startCount &gt;= 2) or the first-start tip
    /// returns early and is shown alone.
    /// </summary>
    void AddPopUps()
    {
        addedCount = 0;
        GetComponent<Image>().enabled = true;
        // Range(0, 6) with ints excludes 6, so values 0..5 give a 1 in 6 chance.
        if (OnBoardingController.startCount >= 2 && (UnityEngine.Random.Range(0, 6) == 1) && 
            CoinDropController.DropRateMultiplier < 5 && AdController.IsAdMobAdReady())
        {
            offerReference = Instantiate(specialOfferPrefab);
            offerReference.transform.SetParent(transform);
            offerReference.transform.localScale = Vector3.one;
            offerReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(OnSpecialOfferClicked);
            offerReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(FindObjectOfType<LevelEndView>().WatchAdMobAdUIClicked);
            LastWasSpecialOffer = true;
            addedCount++;
            return;
        }
        else if (OnBoardingController.firstStart && !drawLessTipShown)
        {
            GameObject tip = Instantiate(tipPrefab);
            tip.transform.SetParent(transform);
            tip.transform.localScale = Vector3.one;
            addedCount++;
            drawLessTipShown = true;
            return;
        }

        // Free Gift
        if (lastFreeGiftTime.AddMinutes(minutesPerGift) < DateTime.Now)
        {
            giftReference = Instantiate(freeGiftPrefab);
            giftReference.transform.SetParent(transform);
            giftReference.transform.localScale = Vector3.one;
            giftReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(FindObjectOfType<LevelEndView>().FreeGiftUIClicked);
            addedCount++;

            // On first start, the first gift is shown without ads or coin offers.
            if(OnBoardingController.firstStart && !firstGiftShown)
            {
                firstGiftShown = true;
                return;
            }
        }

        bool shownUnityAd = false;
        // Watch Ad
        if (lastUnityAdShowTime.AddMinutes(minutesPerUnityAd) < DateTime.Now && AdController.IsUnityAdReady())
        {
            adReference = Instantiate(watchAdPrefab);
            adReference.transform.SetParent(transform);
            adReference.transform.localScale = Vector3.one;
            adReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(FindObjectOfType<LevelEndView>().WatchUnityAdUIClicked);
            addedCount++;
            shownUnityAd = true;
        }
        // The AdMob drop-rate ad appears only when no Unity ad was added this round.
        if (lastAdMobAdShowTime.AddMinutes(minutesPerAdMobAd) < DateTime.Now && !shownUnityAd && 
            CoinDropController.DropRateMultiplier < 10 && AdController.IsAdMobAdReady())
        {
            adMobAdReference = Instantiate(adForDropRatePrefab);
            adMobAdReference.transform.SetParent(transform);
            adMobAdReference.transform.localScale = Vector3.one;
            adMobAdReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(FindObjectOfType<LevelEndView>().WatchAdMobAdUIClicked);
            LastWasSpecialOffer = false;
            addedCount++;
        }

        // Use Coins
        if ((int)SaveLoadUtility.ReadSaveData("coins", 0) >= 100 && !CrateController.OwnsAllCharacters() && addedCount < 3)
        {
            useCoinsReference = Instantiate(useCoinsPrefab);
            useCoinsReference.transform.SetParent(transform);
            useCoinsReference.transform.localScale = Vector3.one;
            useCoinsReference.transform.Find("Button").GetComponent<Button>().onClick.AddListener(FindObjectOfType<LevelEndView>().UseCoinsUIClicked);
            addedCount++;
        }
        
        // Ad Timer
        if (adReference == null && AdController.IsUnityAdReady() && addedCount < 3)
        {
            adTimerReference = Instantiate(adTimerPrefab);
            adTimerReference.transform.SetParent(transform);
            adTimerReference.transform.localScale = Vector3.one;
            // TimeSpan.Minutes truncates, and 1 is added. For example, 4m30s left shows "5 min".
            // Only the minutes component is used, so waits of an hour or more would show wrongly.
            adTimerReference.transform.Find("Time").GetComponent<Text>().text = ( 1 + ( (lastUnityAdShowTime.AddMinutes(minutesPerUnityAd) - DateTime.Now).Minutes ) ).ToString() + " min";
            addedCount++;
        }

        if (addedCount == 0)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
        }
    }

    void DestroyChildren()
    {
        // Reverse order, so indices stay valid while children are removed.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
            // Only useCoinsReference is cleared. The other references become destroyed objects,
            // which Unity compares equal to null.
            useCoinsReference = null;
        }
    }
}
