/*
 * Drives which canvas is shown by keeping a static view state and switching canvases in response
 * to static events from the menu, level, pause, end, character and crate views, the portal, scene
 * loads and the Escape key. Handlers are attached in OnEnable and detached in OnDisable, so only
 * an enabled instance reacts. Each transition records the old state in previousViewState before
 * setting the new one; entering the character screen sets the new state one frame late. Returning
 * to the menus from play runs ResetMainMenu, which resets the camera and recreates the menu
 * background when none exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public delegate void BackButtonAction();
    public static event BackButtonAction BackButtonClicked;

    public delegate void MainMenuCreationAction();
    public static event MainMenuCreationAction NewMenuInstantiated;

    public enum ViewState { MAINMENU, CHARACTERS, SETTINGS, LEVELCHOOSE, GAME, PAUSEMENU, LEVELEND, CRATESHOP}
    /// <summary>
    /// Static, so the state is shared by every instance and read by other scripts through
    /// CurrentViewState.
    /// </summary>
    private static ViewState currentViewState = ViewState.MAINMENU;
    private static ViewState previousViewState;

    public static ViewState CurrentViewState { get{ return currentViewState; } }
    public static ViewState PreviousViewState { get { return previousViewState; } }

    public Canvas mainMenuCanvas;
    public Canvas levelChooserCanvas;
    public Canvas gameCanvas;
    public Canvas pauseMenuCanvas;
    public Canvas levelEndCanvas;
    public Canvas levelFailedCanvas;
    public Canvas charactersCanvas;
    public Canvas crateCanvas;
    public Camera mainCamera;

    public GameObject mainMenuBGPrefab;

    /// <summary>
    /// Background spawned by ResetMainMenu; null means none exists and the next reset creates one.
    /// </summary>
    private GameObject currentMainMenuBG;

    /// <summary>
    /// Set by the two main-menu start buttons; decides where choosing a character leads.
    /// </summary>
    private bool infiniteModeSelected = false;

    private void OnEnable()
    {
        MainMenuView.StartGameClicked += OnStartGameClicked;
        MainMenuView.InfiniteClicked += OnInfiniteClicked;
        MainMenuView.CharactersMenuClicked += OnCharactersMenuClicked;
        MainMenuView.CrateClicked += OnCrateClicked;

        LevelChooserView.BackButtonClicked += OnLevelChooserBackClicked;
        LevelChooserView.LevelChooseClicked += OnLevelChooseClicked;

        GameView.PauseMenuClicked += OnPauseMenuClicked;
        GameView.ReplayClicked += OnReplayClicked;

        PauseMenuView.ResumeClicked += OnPauseMenuClicked;
        PauseMenuView.BallChooseClicked += OnBackToCharacterChooseClicked;
        PauseMenuView.LevelsClicked += OnBackToLevelChooseClicked;
        PauseMenuView.MainMenuClicked += OnBackToMainMenuClicked;

        LevelEndView.NextLevelClicked += OnNextLevelClicked;
        LevelEndView.ReplayClicked += OnEndLevelReplayClicked;
        LevelEndView.UseCoinsClicked += OnUseCoinsClicked;
        LevelEndView.MainMenuClicked += OnEndLevelMainMenuClicked;

        CharacterListView.BackButtonClicked += OnCharacterListBackClicked;
        CharacterListView.PlayButtonClicked += OnCharacterChooseClicked;

        CrateView.BackButtonClicked += OnCrateBackClicked;

        PortalBehaviour.PortalEntered += OnPortalEntered;

        SceneManager.sceneLoaded += OnNewSceneLoaded;
    }

    private void OnDisable()
    {
        MainMenuView.StartGameClicked -= OnStartGameClicked;
        MainMenuView.InfiniteClicked -= OnInfiniteClicked;
        MainMenuView.CharactersMenuClicked -= OnCharactersMenuClicked;
        MainMenuView.CrateClicked -= OnCrateClicked;

        LevelChooserView.BackButtonClicked -= OnLevelChooserBackClicked;
        LevelChooserView.LevelChooseClicked -= OnLevelChooseClicked;

        GameView.PauseMenuClicked -= OnPauseMenuClicked;
        GameView.ReplayClicked -= OnReplayClicked;

        PauseMenuView.ResumeClicked -= OnPauseMenuClicked;
        PauseMenuView.BallChooseClicked -= OnBackToCharacterChooseClicked;
        PauseMenuView.LevelsClicked -= OnBackToLevelChooseClicked;
        PauseMenuView.MainMenuClicked -= OnBackToMainMenuClicked;

        LevelEndView.NextLevelClicked -= OnNextLevelClicked;
        LevelEndView.ReplayClicked -= OnEndLevelReplayClicked;
        LevelEndView.UseCoinsClicked -= OnUseCoinsClicked;
        LevelEndView.MainMenuClicked -= OnEndLevelMainMenuClicked;

        CharacterListView.PlayButtonClicked -= OnCharacterChooseClicked;
        CharacterListView.BackButtonClicked -= OnCharacterListBackClicked;

        CrateView.BackButtonClicked -= OnCrateBackClicked;

        PortalBehaviour.PortalEntered -= OnPortalEntered;
        SceneManager.sceneLoaded -= OnNewSceneLoaded;
    }

    private void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape. Listeners to BackButtonClicked
        // run before this controller's own reaction.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(BackButtonClicked != null)
            {
                BackButtonClicked.Invoke();
            }

            BackButtonBehaviour();
        }
    }

    private void BackButtonBehaviour()
    {
        // SETTINGS has no branch, so Escape there only raises BackButtonClicked. GAME and
        // PAUSEMENU both call the pause toggle, which flips between them.
        if (CurrentViewState == ViewState.MAINMENU)
        {
            Application.Quit();
        }
        else if (CurrentViewState == ViewState.LEVELCHOOSE)
        {
            OnLevelChooserBackClicked();
        }
        else if (CurrentViewState == ViewState.GAME)
        {
            OnPauseMenuClicked();
        }
        else if (CurrentViewState == ViewState.PAUSEMENU)
        {
            OnPauseMenuClicked();
        }
        else if (CurrentViewState == ViewState.CHARACTERS)
        {
            OnCharactersMenuClicked();
        }
        else if (CurrentViewState == ViewState.LEVELEND)
        {
            OnEndLevelMainMenuClicked();
        }
        else if(CurrentViewState == ViewState.CRATESHOP)
        {
            // The crate screen is left through its own view's handler rather than directly.
            FindObjectOfType<CrateView>().BackButtonUIClick();
        }
    }

    void OnNewSceneLoaded (Scene newScene, LoadSceneMode mode)
    {
        //if it's the main menu
        if(newScene.buildIndex == 0)
        {
            ResetMainMenu();
        } 
        //otherwise in game really
        else
        {
            // Any scene other than build index 0 drops the menu background, so the next
            // ResetMainMenu creates a new one.
            if (currentMainMenuBG != null)
                Destroy(currentMainMenuBG);
        }
    }

    /// <summary>
    /// Both start buttons show the character screen; only infiniteModeSelected differs.
    /// </summary>
    void OnStartGameClicked()
    {
        infiniteModeSelected = false;

        mainMenuCanvas.enabled = false;
        charactersCanvas.enabled = true;

        // Recorded now, while currentViewState still holds the old view; the new state arrives a
        // frame later.
        previousViewState = currentViewState;

        StartCoroutine(DelayCharacterState());
    }

    void OnInfiniteClicked()
    {
        infiniteModeSelected = true;

        mainMenuCanvas.enabled = false;
        charactersCanvas.enabled = true;

        previousViewState = currentViewState;

        StartCoroutine(DelayCharacterState());
    }

    void OnLevelChooserBackClicked()
    {
        levelChooserCanvas.enabled = false;
        charactersCanvas.enabled = true;

        previousViewState = currentViewState;

        StartCoroutine(DelayCharacterState());
    }

    IEnumerator DelayCharacterState()
    {
        // Until the end of the frame CurrentViewState still reports the previous view, so code
        // reading it during this frame sees the old state.
        yield return new WaitForEndOfFrame();
        currentViewState = ViewState.CHARACTERS;
    }

    /// <summary>
    /// Back from the character list returns to the main menu at once, with no delay.
    /// </summary>
    void OnCharacterListBackClicked()
    {
        charactersCanvas.enabled = false;
        mainMenuCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.MAINMENU;
    }

    void OnCrateBackClicked()
    {
        crateCanvas.enabled = false;
        mainMenuCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.MAINMENU;
    }

    void OnCrateClicked()
    {
        mainMenuCanvas.enabled = false;
        crateCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.CRATESHOP;
    }

    /// <summary>
    /// Hides the character canvas and shows the main menu, the same as OnCharacterListBackClicked;
    /// Escape on the character screen lands here.
    /// </summary>
    void OnCharactersMenuClicked()
    {
        charactersCanvas.enabled = false;
        mainMenuCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.MAINMENU;
    }

    void OnLevelChooseClicked(int levelIndex)
    {
        levelChooserCanvas.enabled = false;
        gameCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.GAME;
    }

    void OnCharacterChooseClicked(int ballIndex)
    {
        // Infinite mode skips the level chooser and goes straight to play.
        if(infiniteModeSelected)
        {
            charactersCanvas.enabled = false;
            gameCanvas.enabled = true;

            previousViewState = currentViewState;
            currentViewState = ViewState.GAME;
        } else
        {
            charactersCanvas.enabled = false;
            levelChooserCanvas.enabled = true;

            previousViewState = currentViewState;
            currentViewState = ViewState.LEVELCHOOSE;
        }

    }

    void OnPauseMenuClicked()
    {
       
        // The pause canvas being enabled decides the direction: shown means resume to GAME, hidden
        // means go to PAUSEMENU.
        previousViewState = currentViewState;

        if (pauseMenuCanvas.enabled)
        {
            pauseMenuCanvas.enabled = false;
            currentViewState = ViewState.GAME;
        }
        else
        {
            currentViewState = ViewState.PAUSEMENU;
            pauseMenuCanvas.enabled = true;
        }

        // The failed-level canvas is hidden on both pausing and resuming.
        levelFailedCanvas.enabled = false;
    }

    void OnReplayClicked()
    {
        // Replaying from pause or after failure hides both overlays and returns to GAME without
        // touching gameCanvas.
        if (pauseMenuCanvas.enabled)
        {
            pauseMenuCanvas.enabled = false;
        }

        levelFailedCanvas.enabled = false;

        previousViewState = currentViewState;
        currentViewState = ViewState.GAME;
    }

    void OnBackToLevelChooseClicked()
    {
        pauseMenuCanvas.enabled = false;
        gameCanvas.enabled = false;
        levelChooserCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.LEVELCHOOSE;

        // Leaving play for a menu resets the camera and brings back the menu background.
        ResetMainMenu();
    }

    void OnBackToCharacterChooseClicked()
    {
        pauseMenuCanvas.enabled = false;
        gameCanvas.enabled = false;
        charactersCanvas.enabled = true;

        previousViewState = currentViewState;

        // Same delayed state change as the main-menu path into the character screen.
        StartCoroutine(DelayCharacterState());

        ResetMainMenu();
    }

    void OnBackToMainMenuClicked()
    {
        pauseMenuCanvas.enabled = false;
        gameCanvas.enabled = false;
        mainMenuCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.MAINMENU;

        ResetMainMenu();
    }

    void OnNextLevelClicked()
    {
        levelEndCanvas.enabled = false;
        gameCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.GAME;
    }

    void OnUseCoinsClicked()
    {
        levelEndCanvas.enabled = false;
        mainMenuCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.MAINMENU;

        ResetMainMenu();

        // The crate screen opens on top of the reset menu: OnCrateClicked hides the main menu
        // canvas again and records MAINMENU as the previous state, so the final state is
        // CRATESHOP.
        OnCrateClicked();
    }

    void OnEndLevelMainMenuClicked()
    {
        levelEndCanvas.enabled = false;
        mainMenuCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.MAINMENU;

        ResetMainMenu();
    }

    void OnEndLevelReplayClicked()
    {
        levelEndCanvas.enabled = false;
        gameCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.GAME;
    }

    /// <summary>
    /// Reaching the portal ends the level: the game canvas gives way to the level-end canvas.
    /// </summary>
    void OnPortalEntered()
    {
        gameCanvas.enabled = false;
        levelEndCanvas.enabled = true;

        previousViewState = currentViewState;
        currentViewState = ViewState.LEVELEND;
    }

    void ResetMainMenu()
    {
        // Camera position and field of view are set on every call, even when the background
        // already exists.
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.fieldOfView = 90;

        //re-instantiate the main menu scene if there isn't any on already
        if (currentMainMenuBG == null)
        {
            // Listeners to NewMenuInstantiated are told only when a new background is created, not
            // on every reset.
            currentMainMenuBG = Instantiate(mainMenuBGPrefab);

            if(NewMenuInstantiated != null)
            {
                NewMenuInstantiated.Invoke();
            }
        }
        // Menu music is started on every call, through the first AudioController found.
        FindObjectOfType<AudioController>().PlayMenuMusic();
    }
}
