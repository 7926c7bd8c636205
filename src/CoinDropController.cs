/*
 * Rolls for a coin spawn on every scene load except build index 0, at a random CoinDropPosition in
 * the new scene. The static DropRateMultiplier scales the chance. Update polls the multiplier and
 * opens a reward pop-up on the level-end controller whenever it changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoinDropController : MonoBehaviour {
    public GameObject CoinPrefab;
    float baseDropChance = 0.1f;
    int previousDropRate = 1;
    public static int DropRateMultiplier = 1;

    void OnEnable() {
        SceneManager.sceneLoaded += OnNewSceneLoaded;
    }

    void OnDisable() {
        SceneManager.sceneLoaded -= OnNewSceneLoaded;
    }

    void Update() {
        if (previousDropRate != DropRateMultiplier) {
            LevelEndPopUpController levelEnd = FindObjectOfType<LevelEndPopUpController>();
            // The pop-up text depends on whether the level-end controller last showed a special
            // offer.
            if (levelEnd.LastWasSpecialOffer) {
                levelEnd.OpenRewardPopUp("+5x drop rate");
            } else {
                levelEnd.OpenRewardPopUp("+2x drop rate");
            }
            previousDropRate = DropRateMultiplier;
        }
    }

    /// <summary>
    /// Picks uniformly among the markers, since the int Random.Range excludes its max. With no
    /// markers it returns a point at 1000 on each axis.
    /// </summary>
    Vector3 GetRandomPosition() {
        CoinDropPosition[] dropPositions = FindObjectsOfType<CoinDropPosition>();
        if (dropPositions.Length > 0) {
            int random = Random.Range(0, dropPositions.Length);
            return dropPositions[random].transform.position;
        } else {
            Debug.Log("No coin drops set for this level");
            return new Vector3(1000, 1000, 1000);
        }
        
    }

    bool RaffleDrop() {
        // The chance is DropRateMultiplier × 0.1: a multiplier of 2 gives 20%, 5 gives 50%, and 10
        // or more always drops.
        float dropChance = DropRateMultiplier * baseDropChance;
        float rndFloat = Random.Range(0.0f, 1.0f);

        if(rndFloat < dropChance) {
            return true;
        } else {
            return false;
        }
    }

    void SpawnCoin(Vector3 position) {
        Debug.Log("Coin dropped");
        Instantiate(CoinPrefab, position, Quaternion.identity);
    }

    void OnNewSceneLoaded(Scene newScene, LoadSceneMode mode) {
        if (newScene.buildIndex != 0) {
            Vector3 coinPosition = GetRandomPosition();
            if (RaffleDrop()) {
                SpawnCoin(coinPosition);
            }
        }
    }

    /// <summary>
    /// Update sees the new value on the next frame and shows the reward pop-up.
    /// </summary>
    public void SetDropMultiplier(int newMultiplier) {
        DropRateMultiplier = newMultiplier;
        StaticCanvasController.UpdateCoinMultiplierText();
    }
}
