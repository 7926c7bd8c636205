/*
 * Turns UI, touch, portal and scene-load events into level and ball choices, loads the level scene
 * and spawns the chosen ball once loading finishes. Handlers stage a build index in levelToLoad
 * and a ball index in ballToLoad, where 0 means none. LoadLevel starts the load only when both are
 * set, and OnNewSceneLoaded then spawns the ball, commits the pair to currentLevel and currentBall
 * and clears the staging. The ball is spawned with its gravity zeroed and state WAITINGTOUCH, and
 * the first touch restores gravity and sets RUNNING. Pausing sets Time.timeScale to 0, and
 * analytics record level changes, character changes and retry counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class GameStateController : MonoBehaviour {
	/// <summary>
	/// Assigned in Start only while still null, so the first controller to start keeps the slot.
	/// </summary>
	public static GameStateController instance;

	/// <summary>
	/// IDLE covers menus and the time after a portal, WAITINGTOUCH a loaded level whose ball is
	/// still frozen, RUNNING play after the first touch, and PAUSED the pause menu.
	/// </summary>
	public enum GameStateStatus {
		IDLE, WAITINGTOUCH, PAUSED, RUNNING
	};
	public GameStateStatus GameState {
		get { return gameState; } 
	}

	public GameStateStatus gameState;
	/// <summary>
	/// LoadBall picks one of these by ballToLoad from 1 to 14, in the order of its checks rather
	/// than the order listed here.
	/// </summary>
	public GameObject superBallPrefab, bowlingBallPrefab, footBallPrefab, iceCubePrefab, pingPongBallPrefab, trinityPrefab, gravitonPrefab, hexaPrefab, reversePrefab, chainReactionPrefab, rocketPrefab, pinkRocketPrefab, greenRocketPrefab, aiRocketPrefab;
	[HideInInspector]
	public GameObject currentBallObject;

	private int currentLevel, currentBall;
	public int CurrentLevel {
		get { return currentLevel; } 
	}
	public int CurrentBall {
		get { return currentBall; } 
	}

	/// <summary>
	/// Toggled by OnPauseMenuClicked and reset to false by the replay, resume and back-navigation
	/// handlers.
	/// </summary>
	public bool isPauseMenuOpen;
	/// <summary>
	/// Set when leaving to ball choice from pause, so that the next ball pick reopens currentLevel
	/// instead of waiting for a level pick.
	/// </summary>
	private bool characterSelectFromPause;
	/// <summary>
	/// Holds the gravity scale read from the spawned ball's bodies before they are zeroed;
	/// StartGame writes it back. With several bodies, the last one visited wins.
	/// </summary>
	private float currentGravityScale = 1f;
	/// <summary>
	/// Counts reloads since the last level change. It is sent with ChangeLevel and on quit.
	/// </summary>
	private int retryTimes;
	public int levelToLoad, ballToLoad;

	/// <summary>
	/// When true, picking a ball loads the last scene in the build settings.
	/// </summary>
	public bool infiniteModeSelected;

	void OnEnable() {
		CharacterListView.PlayButtonClicked += OnBallChooseClicked;
		LevelChooserView.LevelChooseClicked += OnLevelChooseClicked;
		GameView.PauseMenuClicked += OnPauseMenuClicked;
		GameView.ReplayClicked += OnReplayClicked;
		LevelEndView.MainMenuClicked += OnBackToMainMenuClicked;
		LevelEndView.UseCoinsClicked += OnBackToMainMenuClicked;
		LevelEndView.ReplayClicked += OnReplayClicked;
		LevelEndView.NextLevelClicked += OnNextLevelClicked;
		PauseMenuView.MainMenuClicked += OnBackToMainMenuClicked;
		PauseMenuView.BallChooseClicked += OnBackToBallChooseClicked;
		PauseMenuView.LevelsClicked += OnBackToLevelChooseClicked;
		PauseMenuView.ResumeClicked += OnResumeClicked;
		TouchController.OnSingleTouchBegan += OnSingleTouchBegan;
		UIController.BackButtonClicked += OnBackButtonClicked;
		PortalBehaviour.PortalEntered += OnPortalEntered;
		MainMenuView.StartGameClicked += OnStartGameClicked;
		MainMenuView.InfiniteClicked += OnInfiniteClicked;
		SceneManager.sceneLoaded += OnNewSceneLoaded;
	}
	void OnDisable() {
		CharacterListView.PlayButtonClicked -= OnBallChooseClicked;
		LevelChooserView.LevelChooseClicked -= OnLevelChooseClicked;
		GameView.PauseMenuClicked -= OnPauseMenuClicked;
		GameView.ReplayClicked -= OnReplayClicked;
		LevelEndView.MainMenuClicked -= OnBackToMainMenuClicked;
		LevelEndView.UseCoinsClicked -= OnBackToMainMenuClicked;
		LevelEndView.ReplayClicked -= OnReplayClicked;
		LevelEndView.NextLevelClicked -= OnNextLevelClicked;
		PauseMenuView.MainMenuClicked -= OnBackToMainMenuClicked;
		PauseMenuView.BallChooseClicked -= OnBackToBallChooseClicked;
		PauseMenuView.LevelsClicked -= OnBackToLevelChooseClicked;
		PauseMenuView.ResumeClicked -= OnResumeClicked;
		TouchController.OnSingleTouchBegan -= OnSingleTouchBegan;
		UIController.BackButtonClicked -= OnBackButtonClicked;
		PortalBehaviour.PortalEntered -= OnPortalEntered;
		MainMenuView.StartGameClicked -= OnStartGameClicked;
		MainMenuView.InfiniteClicked -= OnInfiniteClicked;
		SceneManager.sceneLoaded -= OnNewSceneLoaded;
	}

	/// <summary>
	/// Caps rendering at 60 frames per second.
	/// </summary>
	void Start () {
		Application.targetFrameRate = 60;

		if (instance == null) {
			instance = this;
		}
	}

	/// <summary>
	/// Sends the staged level and ball, the retry count and OnBoardingController.startCount as one
	/// custom event.
	/// </summary>
	void OnApplicationQuit() {
		Dictionary<string, object> segments = new Dictionary<string, object>();

		segments.Add("Level", levelToLoad);
		segments.Add("Character", ballToLoad);
		segments.Add("RetryTimes", retryTimes);
		segments.Add("AppStarts", OnBoardingController.startCount);

		Analytics.CustomEvent("ApplicationQuit", segments);
	}

	#region handlers
	void OnStartGameClicked() {
		characterSelectFromPause = false;
		infiniteModeSelected = false;
	}
	void OnInfiniteClicked() {
		characterSelectFromPause = false;
		infiniteModeSelected = true;
	}

	/// <summary>
	/// In any state other than IDLE the back button toggles pause. When IDLE it returns to the main
	/// menu only from the level-end view, and otherwise does nothing.
	/// </summary>
	void OnBackButtonClicked() {
		if (gameState != GameStateStatus.IDLE) {
			OnPauseMenuClicked();
		} else {
			if (UIController.CurrentViewState == UIController.ViewState.LEVELEND) {
				OnBackToMainMenuClicked();
			}
		}
	}

	void OnSingleTouchBegan(Vector3 pos) {
		OnDrawingBegan();
	}
	/// <summary>
	/// Only the first touch in WAITINGTOUCH releases the ball. Later touches find RUNNING and are
	/// ignored.
	/// </summary>
	void OnDrawingBegan() {
		if (gameState == GameStateStatus.WAITINGTOUCH) {
			StartGame();
		}
	}

	/// <summary>
	/// Keeps the current ball, so from level 3 it stages scene 4 with the same ball index.
	/// </summary>
	void OnNextLevelClicked() {
		levelToLoad = currentLevel + 1;
		ballToLoad = currentBall;
		LoadLevel();
	}
	/// <summary>
	/// The index is a scene build index. While paused, the current level is reloaded instead of the
	/// chosen one.
	/// </summary>
	void OnLevelChooseClicked(int levelIndex) {
		levelToLoad = levelIndex;
		if (gameState == GameStateStatus.PAUSED) {
			levelToLoad = CurrentLevel;// fixes trinity issue
		}
		LoadLevel();
	}

	/// <summary>
	/// Infinite mode loads the last build scene at once, so with 10 scenes it uses index 9. After a
	/// pause-menu ball change, the current level is picked by simulated click. Otherwise only the
	/// ball is staged and loading waits for a level pick.
	/// </summary>
	void OnBallChooseClicked(int ballIndex) {
		ballToLoad = ballIndex;
		if (infiniteModeSelected) {
			levelToLoad = SceneManager.sceneCountInBuildSettings - 1;
			LoadLevel();
		}
		else if (characterSelectFromPause) {
			StartCoroutine(DelayVirtualClick());
			characterSelectFromPause = false;
		}
	}

	/// <summary>
	/// Blacks out the screen, gives the UI one frame before FindObjectOfType looks up the level
	/// chooser, and then picks currentLevel as if clicked.
	/// </summary>
	IEnumerator DelayVirtualClick() {
		StaticCanvasController.SetLoadingBlack(true);
		yield return new WaitForEndOfFrame();
		FindObjectOfType<LevelChooserView>().LevelChooseVirtualClick(currentLevel);
		StaticCanvasController.SetLoadingBlack(false);
	}

	/// <summary>
	/// Same level and ball, so LoadLevel counts this as a retry.
	/// </summary>
	void OnReplayClicked() {
		levelToLoad = CurrentLevel;
		ballToLoad = CurrentBall;
		isPauseMenuOpen = false;
		LoadLevel();
	}

	void OnResumeClicked() {
		ResumeGame();
		isPauseMenuOpen = false;
	}

	void OnPauseMenuClicked() {
		if (isPauseMenuOpen == false) {
			PauseGame();
			isPauseMenuOpen = true;
		}
		else {
			ResumeGame();
			isPauseMenuOpen = false;
		}
	}

	/// <summary>
	/// Restores timeScale because a pause may have left it at 0. It then destroys every object
	/// whose root is not tagged persistent, without loading a scene.
	/// </summary>
	void OnBackToMainMenuClicked() {
		ballToLoad = 0;
		levelToLoad = 0;
		gameState = GameStateStatus.IDLE;
		isPauseMenuOpen = false;
		Time.timeScale = 1;
		DestroyLevelObjects();
	}

	/// <summary>
	/// Differs from the main-menu path only by setting characterSelectFromPause.
	/// </summary>
	void OnBackToBallChooseClicked() {
		ballToLoad = 0;
		levelToLoad = 0;
		gameState = GameStateStatus.IDLE;
		isPauseMenuOpen = false;
		Time.timeScale = 1;
		characterSelectFromPause = true;
		DestroyLevelObjects();
	}

	/// <summary>
	/// Keeps the current ball staged, so picking a level reloads with the same character.
	/// </summary>
	void OnBackToLevelChooseClicked() {
		ballToLoad = currentBall;
		levelToLoad = 0;
		gameState = GameStateStatus.IDLE;
		isPauseMenuOpen = false;
		Time.timeScale = 1;
		DestroyLevelObjects();
	}

	/// <summary>
	/// Runs for every scene load but acts only when levelToLoad is nonzero, that is, for loads
	/// begun by LoadLevel. LoadBall must run before the staging is cleared because it reads
	/// ballToLoad.
	/// </summary>
	void OnNewSceneLoaded(Scene newScene, LoadSceneMode mode) {
		if (levelToLoad != 0) {
			LoadBall();
			currentBall = ballToLoad;
			currentLevel = levelToLoad;
			levelToLoad = 0;
			ballToLoad = 0;
			Time.timeScale = 1;
			gameState = GameStateStatus.WAITINGTOUCH;
		}
	}
	#endregion

	#region game methods
	/// <summary>
	/// A level change sends ChangeLevel with the retry count and resets it to 0. The same level
	/// with another ball sends ChangeCharacter and counts a retry, and a plain reload also counts a
	/// retry. Example: load level 3, replay twice, then go next: level 4 is reported with Retries
	/// 2.
	/// </summary>
	public void LoadLevel() {
		if (ballToLoad != 0 && levelToLoad != 0) {
			Debug.Log("Loading level " + levelToLoad);

			Dictionary<string, object> segments;

			if (currentLevel != levelToLoad) {
				segments = new Dictionary<string, object>();

				segments.Add("Level", levelToLoad);
				segments.Add("Character", ballToLoad);
				segments.Add("Retries", retryTimes);

				Analytics.CustomEvent("ChangeLevel", segments);

				retryTimes = 0;
			}
			else if (currentBall != ballToLoad) {
				segments = new Dictionary<string, object>();

				segments.Add("Level", levelToLoad);
				segments.Add("Character", ballToLoad);

				Analytics.CustomEvent("ChangeCharacter", segments);

				retryTimes += 1;
			}
			else {
				retryTimes += 1;
			}

			// Loading is asynchronous, and setup finishes in OnNewSceneLoaded through
			// SceneManager.sceneLoaded.
			SceneManager.LoadSceneAsync(levelToLoad);
		}
		else {
			Debug.Log("Cannot load level because some parameters are not valid");
		}
	}

	/// <summary>
	/// Spawns the prefab matching ballToLoad, freezes it and moves it to the scene's spawn point.
	/// </summary>
	void LoadBall() {
		if (ballToLoad != 0) {
			GameObject newBall = null;

			if (ballToLoad == 1) {
				newBall = Instantiate(superBallPrefab);
			}
			else if (ballToLoad == 2) {
				newBall = Instantiate(bowlingBallPrefab);
			}
			else if (ballToLoad == 3) {
				newBall = Instantiate(pingPongBallPrefab);
			}
			else if (ballToLoad == 4) {
				newBall = Instantiate(iceCubePrefab);
			}
			else if (ballToLoad == 5) {
				newBall = Instantiate(footBallPrefab);
			}
			else if (ballToLoad == 6) {
				newBall = Instantiate(trinityPrefab);
			}
			else if (ballToLoad == 7) {
				newBall = Instantiate(gravitonPrefab);
			}
			else if (ballToLoad == 8) {
				newBall = Instantiate(hexaPrefab);
			}
			else if (ballToLoad == 9) {
				newBall = Instantiate(reversePrefab);
			}
			else if (ballToLoad == 10) {
				newBall = Instantiate(chainReactionPrefab);
			}
			else if (ballToLoad == 11) {
				newBall = Instantiate(rocketPrefab);
			}
			else if (ballToLoad == 12) {
				newBall = Instantiate(pinkRocketPrefab);
			}
			else if (ballToLoad == 13) {
				newBall = Instantiate(greenRocketPrefab);
			}
			else if (ballToLoad == 14) {
				newBall = Instantiate(aiRocketPrefab);
			}

			//disable gravity
			Rigidbody2D[] bodies = newBall.GetComponentsInChildren<Rigidbody2D>();
			// Every body is zeroed so the ball hangs at spawn until StartGame restores the
			// remembered scale.
			foreach (Rigidbody2D b in bodies) {
				currentGravityScale = b.gravityScale;
				b.gravityScale = 0;
			}
			currentBallObject = newBall;

			// Without an object tagged spawn, the ball stays where the prefab placed it.
			GameObject spawnPoint = GameObject.FindGameObjectWithTag("spawn");
			if (spawnPoint != null) {
				newBall.transform.position = spawnPoint.transform.position;
			}
			else {
				Debug.Log("SpawnPoint not found");
			}

			// Clears trail points recorded before the move, so no streak is drawn from the prefab
			// position to the spawn point.
			TrailRenderer[] allTrails = newBall.GetComponentsInChildren<TrailRenderer>();
			foreach (TrailRenderer t in allTrails) {
				t.Clear();
			}
		}
		else {
			Debug.Log("BallToLoad == 0 in LoadBall()");
		}
	}

	/// <summary>
	/// After this, touches no longer start play, and the back button pauses only if the state
	/// leaves IDLE.
	/// </summary>
	void OnPortalEntered() {
		gameState = GameStateStatus.IDLE;
	}

	/// <summary>
	/// Children of a non-persistent root are destroyed along with it. Objects under a persistent
	/// root survive.
	/// </summary>
	void DestroyLevelObjects() {
		GameObject[] sceneObjects = FindObjectsOfType<GameObject>();
		foreach (GameObject go in sceneObjects) {
			if (go.transform.root.tag != "persistent") {
				Destroy(go);
			}
		}
	}

	/// <summary>
	/// Time freezes in every state, but WAITINGTOUCH is kept so that a ball not yet released still
	/// waits for its touch after resume.
	/// </summary>
	void PauseGame() {
		if (gameState != GameStateStatus.WAITINGTOUCH) {
			gameState = GameStateStatus.PAUSED;
		}
		Time.timeScale = 0;
	}
	/// <summary>
	/// Any state except WAITINGTOUCH, IDLE included, becomes RUNNING.
	/// </summary>
	void ResumeGame() {
			if (gameState != GameStateStatus.WAITINGTOUCH) {
				gameState = GameStateStatus.RUNNING;
			}
			Time.timeScale = 1;
	}
	/// <summary>
	/// Writes the gravity scale saved in LoadBall back onto the ball's bodies. Nothing happens to
	/// them if the ball has already been destroyed.
	/// </summary>
	void StartGame() {
		//restore gravity
		gameState = GameStateStatus.RUNNING;
		if (currentBallObject != null) {
			Rigidbody2D[] bodies = currentBallObject.GetComponentsInChildren<Rigidbody2D>();
			foreach (Rigidbody2D b in bodies) {
				b.gravityScale = currentGravityScale;
			}
			if (currentBallObject.GetComponent<Rigidbody2D>() != null) {
				currentBallObject.GetComponent<Rigidbody2D>().gravityScale = currentGravityScale;
			}
		}
	}
	#endregion
}
