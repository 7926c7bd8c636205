/*
 * Counts app starts in PlayerPrefs and runs a guided first session only on the very first start.
 * On that start it clicks through the main menu, the character list and the level chooser into
 * level 1 behind a black window with audio muted. It then shows hint objects for levels 1 and 2.
 * On any later start, and when the player pauses, uses the green brush, finishes level 2 or loads
 * build index 3, the object destroys itself. Event handlers are attached in OnEnable and removed
 * in OnDisable, so a destroyed controller stops reacting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OnBoardingController : MonoBehaviour {

    /// <summary>
    /// Set true once the first-start sequence begins; nothing here sets it back to false.
    /// </summary>
    public static bool firstStart = false;

    public GameObject level1OnBoarding;
    public GameObject level2OnBoarding;
    public GameObject swipePointer;
    public GameObject swipeTrail;
    public GameObject blackLoadingWindow;
    /// <summary>
    /// App starts including the current one; the coin pickup analytics event reports it.
    /// </summary>
    public static int startCount;
    /// <summary>
    /// Comes from the loaded scene's build index, 1 or 2, and stays 0 until one of those scenes
    /// loads.
    /// </summary>
    private int currentLevel;

    private void OnEnable () {
        TouchController.OnSingleTouchBegan += OnSingleTouchBegan;
        PortalBehaviour.PortalEntered += OnPortalEntered;
        GameView.GreenBrushClicked += OnGreenBrushChange;
        SceneManager.sceneLoaded += OnNewSceneLoaded;
        GameView.PauseMenuClicked += OnPauseMenuClicked;
    }

    private void OnDisable () {
        TouchController.OnSingleTouchBegan -= OnSingleTouchBegan;
        PortalBehaviour.PortalEntered -= OnPortalEntered;
        GameView.GreenBrushClicked -= OnGreenBrushChange;
        SceneManager.sceneLoaded -= OnNewSceneLoaded;
        GameView.PauseMenuClicked -= OnPauseMenuClicked;
    }

    void Awake () {
        // A missing "appstarts" key reads as 0, which marks the first launch.
        startCount = PlayerPrefs.GetInt ("appstarts", 0);

        if (startCount == 0) {
            StartCoroutine (FirstStart ());
            // The count is saved right away, before the coroutine finishes, so a relaunch never
            // replays onboarding.
            startCount++;
            PlayerPrefs.SetInt ("appstarts", startCount);

        } else {
            startCount++;
            PlayerPrefs.SetInt ("appstarts", startCount);
            // On later starts only the count is kept and the onboarding object is removed.
            Destroy (this.gameObject);
        }

    }

    private IEnumerator FirstStart () {
        if (blackLoadingWindow != null) {
            blackLoadingWindow.SetActive (true);
        }
        AudioController.Instance.MuteAudio (true);
        firstStart = true;

        // Waiting a frame between clicks lets each menu step take effect before the next view is
        // looked up.
        yield return new WaitForEndOfFrame ();
        FindObjectOfType<MainMenuView> ().StartGameUIClick ();
        yield return new WaitForEndOfFrame ();
        FindObjectOfType<CharacterListView> ().PlayButtonUIClick ();
        yield return new WaitForEndOfFrame ();
        // Always enters level 1 for the guided start.
        FindObjectOfType<LevelChooserView> ().LevelChooseUIClick (1);
        yield return new WaitForEndOfFrame ();
        // A second frame passes before the black window is removed.
        yield return new WaitForEndOfFrame ();
        if (blackLoadingWindow != null) {
            blackLoadingWindow.SetActive (false);
        }
        AudioController.Instance.MuteAudio (false);
    }

    /// <summary>
    /// Any touch hides the swipe hint for good.
    /// </summary>
    private void OnSingleTouchBegan (Vector3 pos) {
        swipePointer.SetActive (false);
        swipeTrail.SetActive (false);
    }

    private void OnPortalEntered () {
        // Finishing level 1 hides only its hints, so the controller survives for level 2;
        // finishing level 2 ends onboarding.
        if (currentLevel == 1) {
            level1OnBoarding.SetActive (false);
        }
        if (currentLevel == 2) {
            Destroy (this.gameObject);
        }
    }

    private void OnGreenBrushChange () {
        Destroy (this.gameObject);
    }

    private void OnPauseMenuClicked () {
        Destroy (this.gameObject);
    }

    private void OnNewSceneLoaded (Scene newScene, LoadSceneMode mode) {
        // Build index 1 is level 1 and index 2 is level 2, which turns on the level-2 hints.
        if (newScene.buildIndex == 1) {
            currentLevel = 1;
        }

        if (newScene.buildIndex == 2) {
            currentLevel = 2;
            level2OnBoarding.SetActive (true);
        }

        if (newScene.buildIndex == 3) {
            Destroy (this.gameObject);
        }
    }
}
