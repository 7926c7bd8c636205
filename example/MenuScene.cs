// Scene 0, the menu scene, as the Unity editor would hold it: a persistent root with the game's
// controllers, the event system, the camera and every canvas, wired through public and
// [SerializeField] fields and button listeners; the UI prefabs and the menu backdrop prefab.
// Placeholders only: blank sprites, silent clips. Canvas coordinates are from the screen's centre.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Make = Build;

static class MenuScene
{
    static readonly string[] BallNames = { "Super Ball", "Bowling Ball", "Ping Pong Ball", "Ice Cube", "Football", "Trinity", "Graviton", "Hexa", "Reverse", "Chain Reaction", "Rocket", "Pink Rocket", "Green Rocket", "AI Rocket" };

    /// <summary>
    /// Prefabs.Make is called first, and the reads of Prefabs.Balls, the three brush prefabs and
    /// Prefabs.Coin come after it. The root and its controllers are built next, then the camera,
    /// then each canvas. Each helper either returns the component that another helper needs or
    /// hands it back through an out parameter.
    /// </summary>
    public static void Build()
    {
        Prefabs.Make();

        // Awake runs in the order the components are made: the save data and the audio come
        // first, the onboarding (which mutes the audio at once) last.
        GameObject root = Make.Obj("Game");
        root.AddComponent<PersistOnLoad>();
        root.AddComponent<SaveLoadUtility>();
        AudioController audio = root.AddComponent<AudioController>();
        GameStateController state = root.AddComponent<GameStateController>();
        UIController ui = root.AddComponent<UIController>();
        root.AddComponent<TouchController>();
        BrushController brushes = root.AddComponent<BrushController>();
        AdController ads = root.AddComponent<AdController>();
        CoinDropController coinDrop = root.AddComponent<CoinDropController>();
        // Obj parents this with SetParent(parent, false), so it keeps local position (0, 0, 0)
        // under the root, as do the camera and the canvases hung on the same root.
        Make.Obj("EventSystem", root.transform).AddComponent<EventSystem>();

        GameObject cameraObject = Make.Obj("Main Camera", root.transform);
        cameraObject.tag = "MainCamera";
        // With z = -10 and fieldOfView 90 the camera sees 10 units above and below the origin,
        // since tan 45° times 10 is 10. At the 1080 x 1920 aspect that gives x from -5.625 to
        // 5.625, which is the grid the levels are laid out on.
        cameraObject.transform.localPosition = new Vector3(0, 0, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.fieldOfView = 90;
        // Levels gives every build index the same (0, 0, -10) and 90, except index 19, whose
        // camera position is built from Endless.SpawnX and Endless.CameraY.
        Make.Add<CameraController>(cameraObject, c => { c.smoothness = 0.1f; c.cameraSizeMin = 40; c.cameraLevelPositions = Levels.CameraPositions; c.cameraLevelFOV = Levels.CameraFOV; });

        // Silence makes one channel at 44100 samples a second. The default three seconds gives
        // (int)(44100 * 3) = 132300 samples; the 1 and 10 given below give 44100 and 441000.
        audio.defaultBounce = Make.Silence("DefaultBounce");
        audio.defaultRoll = Make.Silence("DefaultRoll");
        audio.uiClick = Make.Silence("UIClick", 1);
        audio.portalEnter = Make.Silence("PortalEnter");
        audio.portalEnterForProp = Make.Silence("PortalEnterForProp");
        audio.teleportClip = Make.Silence("Teleport");
        audio.createOpenSound = Make.Silence("CrateOpen");
        audio.cashierSound = Make.Silence("Cashier");
        audio.death = Make.Silence("Death");
        audio.oneStarAchieved = Make.Silence("OneStar");
        audio.twoStarAchieved = Make.Silence("TwoStars");
        audio.threeStarAchieved = Make.Silence("ThreeStars");
        audio.gotCoins = Make.Silence("GotCoins");
        audio.drawingSound = Make.Silence("Drawing");
        audio.brushEmptySound = Make.Silence("BrushEmpty", 1);
        audio.menuSong = Make.Silence("MenuSong", 10);
        audio.gameSongs = new[] { Make.Silence("GameSong1", 10), Make.Silence("GameSong2", 10), Make.Silence("GameSong3", 10) };

        GameObject[] balls = Prefabs.Balls;
        // The indices follow the order of BallNames: balls[5] goes to trinityPrefab, and
        // BallNames[5] is "Trinity". Reordering either list breaks that pairing.
        state.superBallPrefab = balls[0]; state.bowlingBallPrefab = balls[1]; state.pingPongBallPrefab = balls[2];
        state.iceCubePrefab = balls[3]; state.footBallPrefab = balls[4]; state.trinityPrefab = balls[5];
        state.gravitonPrefab = balls[6]; state.hexaPrefab = balls[7]; state.reversePrefab = balls[8];
        state.chainReactionPrefab = balls[9]; state.rocketPrefab = balls[10]; state.pinkRocketPrefab = balls[11];
        state.greenRocketPrefab = balls[12]; state.aiRocketPrefab = balls[13];

        brushes.mainCamera = camera;
        brushes.cyanBrushPrefab = Prefabs.CyanBrush;
        brushes.magentaBrushPrefab = Prefabs.MagentaBrush;
        brushes.greenBrushPrefab = Prefabs.GreenBrush;
        // One ink triple per build index 0 to 19: (20, 10, 8) for level 1, (60, 20, 15) for index
        // 19, and (15, 8, 6) for every other index.
        brushes.brushesPerLevel = Levels.Brushes;
        coinDrop.CoinPrefab = Prefabs.Coin;

        ui.mainCamera = camera;
        ui.mainMenuBGPrefab = MenuBackdrop();
        // Made once and passed to both LevelEnd and StaticCanvas, so the level-end pop-ups and the
        // static canvas share the same prefab.
        GameObject giftAnimation = GiftAnimation();
        ui.mainMenuCanvas = MainMenu(root.transform);
        CharacterListView characters;
        // The character list view comes out here because Crate also wires its PlayButtonUIClick to
        // the crate's play button.
        ui.charactersCanvas = Characters(root.transform, out characters);
        ui.levelChooserCanvas = LevelChooser(root.transform);
        ui.gameCanvas = GameCanvas(root.transform, brushes);
        ui.pauseMenuCanvas = Pause(root.transform, audio);
        LevelEndPopUpController popUps;
        ui.levelEndCanvas = LevelEnd(root.transform, giftAnimation, out popUps);
        // The pop-up controller is made inside LevelEnd and handed back only so the ad controller
        // can point at it.
        ads.popUpController = popUps;
        ui.levelFailedCanvas = LevelFailed(root.transform);
        ui.crateCanvas = Crate(root.transform, characters);
        // These two canvases are not stored on the UI controller; each keeps its own references on
        // its own controller.
        StaticCanvas(root.transform, giftAnimation);
        OnBoarding(root.transform);
    }

    /// <summary>A button with a label moving on press (ButtonTransitionHandler).</summary>
    static Button Pressable(string name, Transform parent, string label, float x, float y, params UnityAction[] onClick)
    {
        Button b = Make.Button(name, parent, label, x, y, onClick);
        // Make.Button makes the image, then adds the Button component, then the "Text" label as
        // the image's first child. So GetChild(0) is that label's RectTransform.
        Make.Add<ButtonTransitionHandler>(b.gameObject, h => h.buttonText = (RectTransform)b.transform.GetChild(0));
        return b;
    }

    static GameObject MenuBackdrop()
    {
        GameObject bg = Make.Prefab("MainMenuBG");
        Transform[] rolling = new Transform[3];
        for (int i = 0; i < rolling.Length; i++)
        {
            // For i = 0, 1, 2 this places the balls at (-3, 4), (0, 0) and (3, -4), using x = -3 +
            // 3i and y = 4 - 4i.
            GameObject element = Make.Obj("RollingBall" + (i + 1), bg.transform, -3 + 3 * i, 4 - 4 * i);
            element.AddComponent<SpriteRenderer>().sprite = Make.Blank("RollingBall");
            rolling[i] = element.transform;
        }
        bg.AddComponent<MainMenuBG>().RollingElements = rolling;
        return bg;
    }

    /// <summary>"+ N C" shown where coins are won: a small canvas of its own with one text.</summary>
    static GameObject GiftAnimation()
    {
        RectTransform gift = Make.UIPrefab("GiftAnimation", 200, 60);
        // The Canvas goes on the prefab's own root rect, so every copy of it is drawn by a canvas
        // of its own.
        gift.gameObject.AddComponent<Canvas>();
        gift.gameObject.AddComponent<Animator>();
        // Label's defaults give a 200 x 50 rect at the centre of the 200 x 60 prefab.
        Make.Label("Amount", gift, "+ 20 C");
        return gift.gameObject;
    }

    static Canvas MainMenu(Transform root)
    {
        // Canvas builds the rect without a parent at (Screen.width / 2, Screen.height / 2), sized
        // to the screen, then parents it keeping that world position. On a 1080 x 1920 screen that
        // is (540, 960) and 1080 x 1920. This canvas is one of only three built enabled; the
        // others are built with false.
        Canvas canvas = Make.Canvas("MainMenuCanvas", root, true);
        MainMenuView view = canvas.gameObject.AddComponent<MainMenuView>();
        Make.Label("Title", canvas.transform, "Draw the ball home", 0, 500, 800, 120);
        // Each button is 200 x 80 and the buttons are 150 apart (100, -50, -200), which leaves a
        // gap of 70 between them.
        Make.Button("StartButton", canvas.transform, "Start", 0, 100, view.StartGameUIClick);
        Make.Button("InfiniteButton", canvas.transform, "Infinite", 0, -50, view.InfiniteUIClick);
        Make.Button("CrateButton", canvas.transform, "Crate", 0, -200, view.CrateUIClick);
        return canvas;
    }

    static Canvas Characters(Transform root, out CharacterListView view)
    {
        Canvas canvas = Make.Canvas("CharactersCanvas", root, false);
        // v and view are the same component. The caller gets it through view.
        CharacterListView v = view = canvas.gameObject.AddComponent<CharacterListView>();
        Text name = Make.Label("CharacterName", canvas.transform, "", 0, 400, 600, 80);

        // The strip: item i at 50 (i - 1), so the strip at x = -50 (i - 1) brings item i to the centre.
        GameObject strip = Make.UI("CharacterStrip", canvas.transform, 0, 0, 700, 100).gameObject;
        for (int i = 1; i <= 14; i++)
        {
            GameObject item = Make.Picture("Ball" + i, strip.transform, 50 * (i - 1), 0, 40, 40).gameObject;
            // Worked through for item 6: x = 50 * 5 = 250; the name is BallNames[5], "Trinity";
            // coinPrice = 100 + 50 * 5 = 350. Because index / 5 is integer division, eurPrice is
            // 0.99 for items 1 to 4, 1.99 for items 5 to 9 and 2.99 for items 10 to 14.
            int index = i;
            Make.Add<CharacterListItem>(item, c => { c.characterIndex = index; c.charName = BallNames[index - 1]; c.coinPrice = 100 + 50 * (index - 1); c.eurPrice = 0.99f + (index / 5); });
        }
        GameObject buyButtons = Make.UI("BuyButtons", canvas.transform, 0, -500, 600, 100).gameObject;
        // The two buy buttons get an empty label. CharacterSelect later reads those labels through
        // GetComponentInChildren<Text>, which finds the "Text" child, since the button object
        // itself holds no Text.
        Button coins = Make.Button("BuyCoinsButton", buyButtons.transform, "", -150, 0, v.BuyWithCoinsUIClicked);
        Button cash = Make.Button("BuyCashButton", buyButtons.transform, "", 150, 0, v.BuyWithCashUIClicked);
        // The play button and the BuyButtons group both sit at (0, -500), so they occupy the same
        // spot; CharacterSelect is given both of them.
        Button play = Make.Button("PlayButton", canvas.transform, "Play", 0, -500, v.PlayButtonUIClick);
        Make.Button("CharactersBackButton", canvas.transform, "Back", -400, 860, v.BackButtonUIClick);
        // Made after its items, so that their Start (lock state) runs before its own.
        Make.Add<CharacterSelect>(strip, s =>
        {
            s.buyWithCoinsButtonText = coins.GetComponentInChildren<Text>();
            s.buyWithCashButtonText = cash.GetComponentInChildren<Text>();
            s.characterNameText = name;
            s.buyButtonsParent = buyButtons;
            s.playButton = play.gameObject;
        });
        return canvas;
    }

    static Canvas LevelChooser(Transform root)
    {
        Canvas canvas = Make.Canvas("LevelChooserCanvas", root, false);
        LevelChooserView view = canvas.gameObject.AddComponent<LevelChooserView>();
        LevelController levels = canvas.gameObject.AddComponent<LevelController>();
        levels.pageCount = 2;
        levels.characterImages = new Sprite[14];
        // Fourteen blank sprites named Ball1 to Ball14, one per character index, in the same count
        // as the character strip.
        for (int i = 0; i < 14; i++) levels.characterImages[i] = Make.Blank("Ball" + (i + 1));
        Make.Label("Title", canvas.transform, "Levels", 0, 700, 400, 100);
        for (int i = 1; i <= 9; i++)
        {
            // A for loop's variable is shared by all its passes. Without the copy n, every click
            // listener would read i after the loop ended, which is 10.
            int n = i;
            // The nine buttons form a 3 x 3 grid. (i - 1) % 3 picks x from -300, 0 and 300; (i -
            // 1) / 3 picks y from 400, 50 and -300. Button 5, for example, sits at (0, 50).
            float x = -300 + 300 * ((i - 1) % 3), y = 400 - 350 * ((i - 1) / 3);
            Image image = Make.Image("LevelButton" + i, canvas.transform, x, y, 200, 200);
            // Assigning a tag that is not defined in the project's tag list throws, so
            // "levelbutton" and "levellabel" must exist there.
            image.gameObject.tag = "levelbutton";
            image.gameObject.AddComponent<Button>().onClick.AddListener(() => view.LevelChooseUIClick(n));
            Text number = Make.Label("Number", image.transform, i.ToString(), 0, 20, 100, 80);
            // This Stars image is a child of the number label rather than the button, and it
            // starts with fillAmount 0.
            Make.Picture("Stars", number.transform, 0, -60, 150, 40).fillAmount = 0;
            Make.Picture("Lock", image.transform, 0, 0, 80, 80);

            // Each label sits 140 below its button's centre, outside the button's 200 x 200 rect,
            // and it is parented to the canvas.
            GameObject label = Make.UI("LevelLabel" + i, canvas.transform, x, y - 140, 200, 60).gameObject;
            label.tag = "levellabel";
            Make.Picture("Stars", label.transform, 0, 10, 150, 30);
            Make.Label("HighScore", label.transform, "", 40, -15, 100, 30);
            Make.Picture("CharacterImage", label.transform, -60, -15, 30, 30);
        }
        levels.nextPageButton = Make.Button("NextPageButton", canvas.transform, "Next", 380, -700, levels.NextPageButton).gameObject;
        levels.previousPageButton = Make.Button("PreviousPageButton", canvas.transform, "Previous", -380, -700, levels.PreviousPageButton).gameObject;
        // The previous-page button starts hidden; only the next-page button shows at first.
        levels.previousPageButton.SetActive(false);
        Make.Button("LevelsBackButton", canvas.transform, "Back", -400, 860, view.BackButtonUIClick);
        return canvas;
    }

    /// <summary>Buttons along the top and bottom edges only: a touch in the middle draws.</summary>
    static Canvas GameCanvas(Transform root, BrushController brushes)
    {
        Canvas canvas = Make.Canvas("GameCanvas", root, false);
        GameView view = canvas.gameObject.AddComponent<GameView>();
        // Buttons on the 1920-high screen run along y = 880 at the top and y = -870 at the bottom,
        // out of the middle where touches draw.
        Pressable("ReplayButton", canvas.transform, "Replay", -400, 880, view.ReplayUIClick);
        Pressable("BrushButton", canvas.transform, "Brush", 0, 880, view.BrushButtonUIClick);
        Pressable("PauseButton", canvas.transform, "Pause", 400, 880, view.PauseMenuUIClick);
        // The three ink buttons sit at x = -390, -130 and 130, and the camera button at 390. Each
        // step is 260 apart.
        brushes.cyanBrushButton = BrushButton("Cyan", canvas.transform, -390, BrushAmountView.BrushType.CYAN, view.CyanBrushButtonUIClick, out brushes.cyanBrushFill);
        brushes.magentaBrushButton = BrushButton("Magenta", canvas.transform, -130, BrushAmountView.BrushType.MAGENTA, view.MagentaBrushButtonUIClick, out brushes.magentaBrushFill);
        brushes.greenBrushButton = BrushButton("Green", canvas.transform, 130, BrushAmountView.BrushType.GREEN, view.GreenBrushButtonUIClick, out brushes.greenBrushFill);
        Pressable("CameraButton", canvas.transform, "Camera", 390, -870, view.CameraBrushUIClick);
        return canvas;
    }

    /// <summary>Child 0 the label, child 1 the ink bar (BrushAmountView), child 2 the ink number.</summary>
    static GameObject BrushButton(string ink, Transform canvas, float x, BrushAmountView.BrushType type, UnityAction onClick, out RectTransform fill)
    {
        Button b = Make.Button(ink + "Button", canvas, ink, x, -870, onClick);
        // This moves the label that Make.Button placed at (0, 0) up to y = 3.
        b.transform.GetChild(0).localPosition = new Vector3(0, 3, 0); // the label's rest height, as BrushController sets it
        Image bar = Make.Picture(ink + "Fill", b.transform, 0, -25, 100, 40);
        Text amount = Make.Label(ink + "Amount", b.transform, "", 0, 50, 100, 30);
        Make.Add<BrushAmountView>(bar.gameObject, v => { v.brushType = type; v.textIndicator = amount; });
        // f copies the out parameter because C# does not allow a lambda to use an out parameter.
        RectTransform f = fill = bar.rectTransform;
        // The button's GetChild(0) is still the label, because the fill bar and the amount label
        // were added after it as children 1 and 2.
        Make.Add<BrushButtonTransitionHandler>(b.gameObject, h => { h.buttonText = (RectTransform)b.transform.GetChild(0); h.fillImage = f; });
        return b.gameObject;
    }

    static Canvas Pause(Transform root, AudioController audio)
    {
        Canvas canvas = Make.Canvas("PauseCanvas", root, false);
        PauseMenuView view = canvas.gameObject.AddComponent<PauseMenuView>();
        Make.Label("Title", canvas.transform, "Paused", 0, 500, 400, 100);
        Make.Button("ResumeButton", canvas.transform, "Resume", 0, 300, view.ResumeUIClicked);
        Make.Button("BallChoiceButton", canvas.transform, "Balls", 0, 150, view.BallChooseUIClicked);
        Make.Button("LevelsButton", canvas.transform, "Levels", 0, 0, view.LevelsUIClicked);
        Make.Button("PauseMainMenuButton", canvas.transform, "Main menu", 0, -150, view.MainMenuUIClicked);
        // The two mute buttons sit at x = -150 and 150 on y = -350, below the four menu buttons.
        audio.muteMusicButton = MuteButton("MuteMusicButton", canvas.transform, "Music", -150, audio.ToggleMuteMusic);
        audio.muteAudioButton = MuteButton("MuteAllButton", canvas.transform, "Sound", 150, audio.ToggleMuteAudio);
        return canvas;
    }

    /// <summary>Child 0 the sound-on icon, its child 0 the muted icon (hidden), then the label.</summary>
    static GameObject MuteButton(string name, Transform canvas, string label, float x, UnityAction onClick)
    {
        Image image = Make.Image(name, canvas, x, -350, 200, 120);
        // The click listener is added directly to a Button on the image. No label moves on press
        // here, unlike with Pressable.
        image.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        Image on = Make.Picture("OnIcon", image.transform, 0, 10, 60, 60);
        // MutedIcon starts with its Image disabled. Its GameObject stays active under OnIcon.
        Make.Picture("MutedIcon", on.transform, 0, 0, 60, 60).enabled = false;
        Make.Label("Text", image.transform, label, 0, -40, 200, 40);
        return image.gameObject;
    }

    static Canvas LevelEnd(Transform root, GameObject giftAnimation, out LevelEndPopUpController popUps)
    {
        Canvas canvas = Make.Canvas("LevelEndCanvas", root, false);
        LevelEndView view = canvas.gameObject.AddComponent<LevelEndView>();
        Make.Label("Title", canvas.transform, "Level complete", 0, 700, 600, 100);
        Image stars = Make.Picture("StarFill", canvas.transform, 0, 500, 400, 100);
        // The star bar starts empty (fillAmount 0) and the score reads "0".
        stars.fillAmount = 0;
        Text score = Make.Label("Score", canvas.transform, "0", 0, 380, 300, 80);

        // The pop-up row sits two below the canvas: a coins-received pop-up goes to its grandparent.
        GameObject popUpsParent = Make.UI("PopUps", canvas.transform, 0, 0, 1000, 600).gameObject;
        popUpsParent.AddComponent<Animator>();
        Image row = Make.Picture("PopUpRow", popUpsParent.transform, 0, 0, 1000, 600);
        // Disabling the row's Image hides only that image. The LevelEndPopUpController added to
        // the same object is a separate component and is not disabled by this.
        row.enabled = false;
        LevelEndPopUpController p = popUps = row.gameObject.AddComponent<LevelEndPopUpController>();
        p.freeGiftPrefab = PopUp("FreeGift", "Free gift", "Open");
        p.watchAdPrefab = PopUp("WatchAd", "Watch a video for 100 C", "Watch");
        p.adForDropRatePrefab = PopUp("AdForDropRate", "Watch a video for 2x coin drops", "Watch");
        p.specialOfferPrefab = PopUp("SpecialOffer", "Special offer: 5x coin drops", "Watch");
        p.useCoinsPrefab = PopUp("UseCoins", "Open a crate for 100 C", "Use coins");
        // The tip is the only pop-up here made without a button, since it passes null.
        p.tipPrefab = PopUp("Tip", "Tip: the less ink you use, the more stars you get", null);
        RectTransform timer = PopUp("AdTimer", "Next video in", null).GetComponent<RectTransform>();
        // The AdTimer prefab gets a second text, "Time", placed below its "Info" text.
        Make.Label("Time", timer, "", 0, -40, 200, 50);
        p.adTimerPrefab = timer.gameObject;
        RectTransform received = Make.UIPrefab("CoinsReceived", 600, 400);
        Make.Label("Title", received, "You got", 0, 100);
        Make.Label("CoinAmount", received, "", 0, 20);
        // OK is given no listeners, so its onClick starts empty.
        Make.Button("OkButton", received, "OK", 0, -100);
        p.coinsReceivedPrefab = received.gameObject;
        p.giftAnimationPrefab = giftAnimation;

        // The three end buttons sit at x = -330, 0 and 330, 130 apart edge to edge, inside the
        // 1000-wide bar.
        GameObject bottom = Make.UI("BottomButtons", canvas.transform, 0, -800, 1000, 120).gameObject;
        bottom.AddComponent<Animator>();
        Make.Button("EndMainMenuButton", bottom.transform, "Main menu", -330, 0, view.MainMenuUIClicked);
        Make.Button("EndReplayButton", bottom.transform, "Replay", 0, 0, view.ReplayUIClicked);
        Make.Button("NextLevelButton", bottom.transform, "Next level", 330, 0, view.NextLevelUIClicked);

        // This is wired last, once the star bar, the score, the pop-up parent and the bottom
        // buttons all exist.
        Make.Add<LevelEndUIController>(canvas.gameObject, c => { c.bottomButtonsParent = bottom; c.popUpsParent = popUpsParent; c.starFillImage = stars; c.scoreText = score; });
        return canvas;
    }

    /// <summary>A pop-up prefab: an "Info" text and, when given, a button named "Button".</summary>
    static GameObject PopUp(string name, string info, string button)
    {
        RectTransform popUp = Make.UIPrefab(name, 300, 200);
        Make.Label("Info", popUp, info, 0, 50, 300, 60);
        if (button != null) Make.Button("Button", popUp, button, 0, -50);
        return popUp.gameObject;
    }

    static Canvas LevelFailed(Transform root)
    {
        Canvas canvas = Make.Canvas("LevelFailedCanvas", root, false);
        GameObject popUps = Make.UI("FailedPopUps", canvas.transform, 0, 0, 1000, 800).gameObject;
        // Add calls this lambda at once, so the text, the skip pop-up and the replay prefab are
        // all made before Add returns.
        Make.Add<LevelFailedPopUpController>(popUps, c =>
        {
            c.failedCanvas = canvas;
            Text failed = Make.UIPrefab("LevelFailedText", 600, 100).gameObject.AddComponent<Text>();
            failed.text = "Level failed";
            failed.raycastTarget = false;
            c.levelFailedTextPopUp = failed.gameObject;
            c.skipLevelPrefab = PopUp("SkipLevel", "Skip this level for 100 C", "Skip");
            // Made without a parent, like the UIPrefab calls, then turned into an asset by
            // MakeAsset on the next line.
            Button replay = Make.Button("FailedReplayButton", null, "Replay", 0, 0);
            c.replayButtonPopUp = Engine.MakeAsset(replay.gameObject);
        });
        return canvas;
    }

    static Canvas Crate(Transform root, CharacterListView characters)
    {
        Canvas canvas = Make.Canvas("CrateCanvas", root, false);
        canvas.gameObject.AddComponent<Animator>();
        CrateView view = canvas.gameObject.AddComponent<CrateView>();
        CrateController crate = canvas.gameObject.AddComponent<CrateController>();
        Make.Label("Title", canvas.transform, "Crate", 0, 700, 400, 100);
        crate.crate = Make.Picture("Crate", canvas.transform, 0, 100, 300, 300).gameObject;
        crate.burstParticles = Make.Obj("BurstParticles", canvas.transform).AddComponent<ParticleSystem>();
        crate.idleParticles = Make.Obj("IdleParticles", canvas.transform).AddComponent<ParticleSystem>();
        crate.charNameBG = Make.Picture("CharNameBG", canvas.transform, 0, 350, 500, 80);
        // The name background, the name text, both info texts and the play button all start
        // hidden.
        crate.charNameBG.enabled = false;
        crate.newCharName = Make.Label("NewCharName", canvas.transform, "", 0, 350, 500, 80);
        crate.newCharName.enabled = false;
        crate.allOwnedInfo = Make.Label("AllOwnedInfo", canvas.transform, "You own every ball", 0, -350, 800, 60).gameObject;
        crate.allOwnedInfo.SetActive(false);
        crate.notEnoughCashInfo = Make.Label("NotEnoughCashInfo", canvas.transform, "Not enough coins: a crate costs 100 C", 0, -350, 800, 60).gameObject;
        crate.notEnoughCashInfo.SetActive(false);
        crate.buyButton = Make.Button("BuyCrateButton", canvas.transform, "Open a crate: 100 C", 0, -500, view.BuyButtonUIClicked).gameObject;
        // The won ball goes on to the level chooser, as from the character screen's play button.
        crate.playButton = Make.Button("CratePlayButton", canvas.transform, "Play", 0, -650, view.PlayButtonUIClicked, characters.PlayButtonUIClick).gameObject;
        crate.playButton.SetActive(false);
        crate.backButton = Make.Button("CrateBackButton", canvas.transform, "Back", -400, 860, view.BackButtonUIClick).gameObject;
        crate.crateCanvas = canvas;
        return canvas;
    }

    static void StaticCanvas(Transform root, GameObject giftAnimation)
    {
        Canvas canvas = Make.Canvas("StaticCanvas", root, true);
        StaticCanvasController c = canvas.gameObject.AddComponent<StaticCanvasController>();
        // coinsText and multiplierText are set through Field, which reaches non-public fields by
        // reflection. Renaming either field in StaticCanvasController makes Field throw
        // ArgumentException when this scene is built.
        Make.Field(c, "coinsText", Make.Label("Coins", canvas.transform, "", 380, 780, 250, 50));
        Make.Field(c, "multiplierText", Make.Label("Multiplier", canvas.transform, "Coin drop rate: 1x", 380, 730, 300, 50));
        c.giftAnimationPrefab = giftAnimation;
        // It is sized to the screen and centred over the whole canvas. Being made with Image
        // rather than Picture, it keeps raycastTarget on, so while it is active it catches
        // touches.
        Image black = Make.Image("LoadingBlack", canvas.transform, 0, 0, Screen.width, Screen.height);
        black.color = Color.black;
        black.gameObject.SetActive(false);
        c.LoadingBlack = black.gameObject;
        // The FPS label sits at the top left (-450, 780), across from the coin texts at x = 380.
        Make.Label("FPS", canvas.transform, "", -450, 780, 150, 50).gameObject.AddComponent<FPSCounter>();
    }

    /// <summary>The first-launch tutorial on an object of its own, with its hints under it.</summary>
    static void OnBoarding(Transform root)
    {
        Canvas canvas = Make.Canvas("OnBoarding", root, true);
        OnBoardingController c = canvas.gameObject.AddComponent<OnBoardingController>();
        // The hint layers use a fixed 1080 x 1920, while the black window below is sized by
        // Screen.width and Screen.height.
        c.level1OnBoarding = Make.UI("Level1OnBoarding", canvas.transform, 0, 0, 1080, 1920).gameObject;
        Make.Label("Hint", c.level1OnBoarding.transform, "Draw a line to lead the ball into the portal", 0, 600, 900, 80);
        c.swipePointer = Make.Picture("SwipePointer", c.level1OnBoarding.transform, 0, 0, 80, 80).gameObject;
        c.swipeTrail = Make.Picture("SwipeTrail", c.level1OnBoarding.transform, 0, 0, 300, 20).gameObject;
        c.level2OnBoarding = Make.UI("Level2OnBoarding", canvas.transform, 0, 0, 1080, 1920).gameObject;
        Make.Label("Hint", c.level2OnBoarding.transform, "Magenta lines fall, green lines bounce", 0, 600, 900, 80);
        // Only the level 1 hint is active at build; the level 2 hint starts hidden.
        c.level2OnBoarding.SetActive(false);
        Image black = Make.Image("BlackLoadingWindow", canvas.transform, 0, 0, Screen.width, Screen.height);
        black.color = Color.black;
        black.gameObject.SetActive(false);
        c.blackLoadingWindow = black.gameObject;
    }
}
