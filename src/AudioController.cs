using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class AudioController : MonoBehaviour
{
    //This is the sound that is created when ball bounces. If other clip is not defined in the Ball's script, this one is played
    public AudioClip defaultBounce;
    //This is the cround of ball plays, if other clip is not defined in the Ball's script, this one is played
    public AudioClip defaultRoll;
    //This is the click sound that is played when user presses buttons or clicks on objects
    public AudioClip uiClick;
    //This is the sound played when portal is enterd for normal ball object and in All ball menu
    public AudioClip portalEnter;
    //This is the sound played when portal is entered for prop object
    public AudioClip portalEnterForProp;
    public AudioClip teleportClip;
    //This is the cate open sound played when user opens a crate in crate shop menu
    public AudioClip createOpenSound;
    //This is the cashier sound played when user makes a purchase from shop menu
    public AudioClip cashierSound;
    //This is the death sound played when player dies by touching an hazard
    public AudioClip death;
    //These are the different tunes hat play when player achieves different star levels in a level
    public AudioClip oneStarAchieved, twoStarAchieved, threeStarAchieved;
    //This is the sound played when player gets coins
    public AudioClip gotCoins;
    //This is the sound played when user draws with his finger and enables autobrush
    public AudioClip drawingSound;
    public AudioClip brushEmptySound;
    //These are the sountracks that play when player is in main menu and different levels
    public AudioClip menuSong;
    public AudioClip[] gameSongs;
    //This is the button object that when pressed mutes the music
    [Space]
    public GameObject muteMusicButton;
    //This is the button object that when pressed mutes the audio
    public GameObject muteAudioButton;
    //This is the audio player object for menu music
    AudioSource menuMusicSource;
    //This is the audio player object for game music
    AudioSource gameMusicSource;
    //This is the audio player object for UI clicks
    AudioSource uiClickSource;
    //This is the audio player object for portal entry sounds
    AudioSource portalEnterSource;
    //This is the audio player object for portal entry for props sounds
    AudioSource portalEnterForPropSource;
    //This is the audio player object for teleporting ball sounds
    AudioSource teleportSource;
    //This is the audio player object for player death
    AudioSource deathSource;
    //This is the audio player object for stars achieved sounds
    AudioSource starsAchievedSource;
    //This is the audio player object for got coins sounds
    AudioSource gotCoinsSource;
    //This is the audio player object for brush empty sounds
    AudioSource brushEmptySource;
    //This is the audio player object for drawing sounds
    AudioSource drawingSource;

    //This bool tells us if music is muted or not
    bool musicMuted = false;

    //Volume given to the music sources when they are in focus
    float musicMasterVolume = 0.7f;

    public static AudioController Instance;

    //Set static instance
    //Load volume status from PlayerPrefs
    //Instantiate sources
    private void Awake()
    {
        // The first instance to wake becomes the singleton; a later one removes only this
        // component, so its GameObject and the rest of Awake still run and it creates its own
        // child sources.
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
            
        // Sources must exist before the saved mute states are applied, because both toggles call
        // PlayUIClickSound and touch the music sources.
        InstantiateSources();

        //if the Music volume was muted, mute the music to start
        if(PlayerPrefs.GetInt("musicmute",0)==1)
            ToggleMuteMusic();

        //if the Audio was muted, mute it to start
        if (PlayerPrefs.GetInt("audiomute", 0) == 1)
            ToggleMuteAudio();
    }

    /// <summary>
    /// Subscriptions to static events are paired with removals in OnDisable so a disabled or
    /// destroyed controller is not called from them.
    /// </summary>
    private void OnEnable()
    {
        PortalBehaviour.PortalEntered += PlayPortalEnterSound;
        SceneManager.sceneLoaded += OnNewSceneLoaded;
        CrateView.BuyButtonClicked += PlayCrateOpenSound;
        CharacterListView.BuyWithCoinsClicked += PlayCashierSound;
    }

    private void OnDisable()
    {
        PortalBehaviour.PortalEntered -= PlayPortalEnterSound;
        SceneManager.sceneLoaded -= OnNewSceneLoaded;
        CrateView.BuyButtonClicked -= PlayCrateOpenSound;
        CharacterListView.BuyWithCoinsClicked -= PlayCashierSound;
    }

    /// <summary>
    /// An unmuted game source that has stopped gets a new random track, so tracks follow one
    /// another once PlayGameMusic turns looping off. The source starts with no clip, so this also
    /// picks the first track.
    /// </summary>
    private void Update()
    {
        //If music is not muted and game song is being played and it has ended, set new random track as source clip
        if(!musicMuted && !gameMusicSource.isPlaying)
        {
            SetRandomGameTrack();
        }
    }

    //Called when new scene is loaded, when loading a game mode, change music and stops deathsound and stars achieved sound that might be leftover from earlier game
    private void OnNewSceneLoaded(Scene newScene, LoadSceneMode mode)
    {
        // Build index 0 is treated as the menu scene; every other index counts as a level.
        if(newScene.buildIndex != 0)
        {
            PlayGameMusic();
            if(deathSource != null)
                deathSource.Stop();

            if (starsAchievedSource != null)
                starsAchievedSource.Stop();
        }
        else
        {
            PlayMenuMusic();
        }
    }

    //Instantiate audio source components to GameObjects
    void InstantiateSources()
    {
        // Music sources are set to loop here; PlayGameMusic later turns looping off on the game
        // source so Update can change tracks.
        menuMusicSource = CreateAudioSourceObject(transform);
        menuMusicSource.name = "MenuMusic";
        menuMusicSource.loop = true;
        gameMusicSource = CreateAudioSourceObject(transform);
        gameMusicSource.name = "GameMusic";
        gameMusicSource.loop = true;
        uiClickSource = CreateAudioSourceObject(transform);
        uiClickSource.clip = uiClick;
        portalEnterSource = CreateAudioSourceObject(transform);
        portalEnterSource.clip = portalEnter;
        deathSource = CreateAudioSourceObject(transform);
        deathSource.clip = death;
        starsAchievedSource = CreateAudioSourceObject(transform);
        gotCoinsSource = CreateAudioSourceObject(transform);
        gotCoinsSource.clip = gotCoins;
        brushEmptySource = CreateAudioSourceObject(transform);
        brushEmptySource.clip = brushEmptySound;
        drawingSource = CreateAudioSourceObject(transform);
        drawingSource.clip = drawingSound;
        drawingSource.loop = true;
        // The drawing source starts at 0.2 until SetDrawingVolume sets it, which allows at most
        // 0.4.
        drawingSource.volume = 0.2f;
    }

    //Music ducking
    public void SetGameMusicFocus(bool focused)
    {
        // Ducking changes only the game music volume; the track keeps playing, so unducking
        // resumes at the same position.
        if(focused)
        {
            gameMusicSource.volume = musicMasterVolume;
        }
        else
        {
            gameMusicSource.volume = 0f;
        }
    }

    //Set menu song as clip and play it
    public void PlayMenuMusic()
    {
        // The game source keeps playing while silenced, and Update may keep changing tracks, so
        // muting it by volume is enough to hand focus to menu music.
        gameMusicSource.volume = 0f;
        menuMusicSource.clip = menuSong;
        menuMusicSource.loop = true;
        if(!musicMuted)
            menuMusicSource.Play();
        // Volume is restored even when muted, so the level is correct once ToggleMuteMusic calls
        // Play.
        menuMusicSource.volume = musicMasterVolume;
    }

    //Set playing music as same one as currently playing, change volume back to master 
    public void PlayGameMusic()
    {
        // The menu source is silenced by volume only and keeps playing under the game music.
        menuMusicSource.volume = 0f;
        gameMusicSource.loop = false; //Set game music as not looping since we play different music tracks and not play the same over and over
        
        gameMusicSource.volume = musicMasterVolume;
    }

    //Generate random index, and see if that differs from the currently playing song
    void SetRandomGameTrack()
    {
        // The upper bound is exclusive, so every index of gameSongs can be chosen. An empty array
        // would make the index below throw.
        int random = Random.Range(0, gameSongs.Length);

        // With more than one song, a repeat of the current clip is redrawn by recursion. A single
        // song is allowed to repeat.
        if (gameSongs.Length > 1 && gameMusicSource.clip == gameSongs[random])
        {
            SetRandomGameTrack();
            return;
        }

        gameMusicSource.clip = gameSongs[random];
        if (!musicMuted)
            gameMusicSource.Play();
    }
    //This is called from the Crate view when buy button is clocked
    void PlayCrateOpenSound()
    {
        // Each purchase gets its own short-lived source, so overlapping crate sounds do not cut
        // each other off; the object is destroyed after 4 seconds.
        AudioSource crateOpenSource = CreateAudioSourceObject(transform, 4f);
        crateOpenSource.clip = createOpenSound;
        crateOpenSource.volume = 0.8f;
        crateOpenSource.Play();
    }

    void PlayCashierSound()
    {
        AudioSource cashierSource = CreateAudioSourceObject(transform, 2f);
        cashierSource.clip = cashierSound;
        cashierSource.volume = 1f;
        cashierSource.Play();
    }

    //Play death sound clip
    public void PlayDeathSound()
    {
        // Level music is silenced for the death sound; OnNewSceneLoaded restores it on the next
        // level load.
        SetGameMusicFocus(false);
        deathSource.Play();
    }

    //Play portal enter sound, used in playermanager and AllBallMenu
    public void PlayPortalEnterSound()
    {
        SetGameMusicFocus(false);
        portalEnterSource.Play();
    }

    public void PlayPortalEnterSoundForProp()
    {
        // A new self-destroying source per call replaces the field, so earlier portal sounds keep
        // playing until their two-second lifetime ends.
        portalEnterForPropSource = CreateAudioSourceObject(transform, 2f);
        portalEnterForPropSource.clip = portalEnterForProp;
        portalEnterForPropSource.volume = 0.5f;
        portalEnterForPropSource.Play();
    }

    public void PlayTeleportSound()
    {
        teleportSource = CreateAudioSourceObject(transform, 2f);
        teleportSource.clip = teleportClip;
        teleportSource.volume = 0.5f;
        teleportSource.Play();
    }
    //Play UI click clip from the designated source, bypass ducking
    public void PlayUIClickSound()
    {
        uiClickSource.Play();
    }

    //Play got coins clip, bypass ducking
    public void PlayGotCoinsSound()
    {
        gotCoinsSource.Play();
    }

    //Play brush empty clip, bypass ducking
    public void PlayBrushEmptySound()
    {
        brushEmptySource.Play();
    }

    //Plays or pauses the drawingsound depending on input, start and stop of a drawing sound
    public void SetDrawingSound(bool playing)
    {
        if (playing)
            drawingSource.Play();
        else
            drawingSource.Pause();
    }

    //Sets new volume for the drawing sound
    public void SetDrawingVolume(float volume)
    {
        //Scale volume by 0.4 and restrict it between 0 and 0.4
        volume *= 0.4f;
        // The input is scaled by 0.4 and then clamped to the 0 to 0.4 range. For example, 0.5
        // gives 0.2, 3 is capped at 0.4, and -1 gives 0.
        if (volume > 0.4f)
            volume = 0.4f;
        if (volume < 0.0f)
            volume = 0.0f;
        drawingSource.volume = volume;
    }

    //Plays different finish level tunes based on level completion star count
    public void PlayStarsAchievedSound(int starCount)
    {
        //Set clip based on star count
        if (starCount == 1)
            starsAchievedSource.clip = oneStarAchieved;
        else if (starCount == 2)
            starsAchievedSource.clip = twoStarAchieved;
        else if (starCount == 3)
            starsAchievedSource.clip = threeStarAchieved;

        // A star count other than 1 to 3 leaves the previous clip and plays it again; it plays
        // nothing if no clip was ever set.
        starsAchievedSource.Play();
    }

    //Creates a new audiosource component to a new GameObject, child of the ParentTransform, destroys GameObject if autoDestroy timer is... not 0
    public AudioSource CreateAudioSourceObject(Transform parentTransform, float autoDestroyTimer = 0f)
    {
        GameObject newAudioObject = new GameObject("AudioSourceObject");
        newAudioObject.transform.SetParent(parentTransform);
        AudioSource newAudioSource = newAudioObject.AddComponent<AudioSource>();
        newAudioSource.playOnAwake = false;
        newAudioSource.loop = false;

        // A timer of zero or less keeps the object, so persistent sources are made by passing no
        // timer.
        if(autoDestroyTimer > 0f)
        {
            Destroy(newAudioObject, autoDestroyTimer);
        }
        return newAudioSource;
    }

    //Called from the pause menu button, sets the mute button image depending on mute state, disables mute button if true and vice versa, saves status with playerprefs
    public void MuteAudio(bool mute)
    {
        if(mute)
        {
            // Child 0 holds the unmuted icon and its own child 0 holds the muted icon; these
            // GetChild paths depend on that button hierarchy.
            muteAudioButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            muteAudioButton.transform.GetChild(0).GetComponent<Image>().enabled = false;
            // With all audio muted, the music mute button is hidden so it cannot be changed.
            muteMusicButton.SetActive(false);
            PlayerPrefs.SetInt("audiomute", 1);
            AudioListener.volume = 0f;
        }
        else
        {
            muteAudioButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
            muteAudioButton.transform.GetChild(0).GetComponent<Image>().enabled = true;
            muteMusicButton.SetActive(true);
            PlayerPrefs.SetInt("audiomute", 0);
            AudioListener.volume = 1f;
        }
    }

    //For extra settings window button, when clicked change the button actual mute state
    public void ToggleMuteAudio()
    {
        // The audio mute state is read from the listener volume, so code that sets
        // AudioListener.volume elsewhere also changes what this toggle does.
        if (AudioListener.volume != 0 )
        {
            muteAudioButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            muteAudioButton.transform.GetChild(0).GetComponent<Image>().enabled = false;
            muteMusicButton.SetActive(false);
            PlayerPrefs.SetInt("audiomute", 1);
        }
        else
        {
            muteAudioButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
            muteAudioButton.transform.GetChild(0).GetComponent<Image>().enabled = true;
            muteMusicButton.SetActive(true);
            PlayerPrefs.SetInt("audiomute", 0);
        }
        // The click is played before the listener volume flips, so it is silent when unmuting and
        // is cut off at once when muting.
        PlayUIClickSound();
        AudioListener.volume = AudioListener.volume == 0f ? 1f : 0f;
    }
    //Called from the pause menu button, stops running coroutines, sets the mute button image depending on mute state, pauses or resumes music, saves status with playerprefs
    public void ToggleMuteMusic()
    {
        // The coroutines stopped here are this component's own, whichever method started them.
        StopAllCoroutines();

        if(musicMuted)
        {
            muteMusicButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
            muteMusicButton.transform.GetChild(0).GetComponent<Image>().enabled = true;
            // Unmuting resumes only the menu source. Game music resumes through Update, which
            // picks a new track once the game source is not playing.
            menuMusicSource.Play();
            musicMuted = false;
            PlayerPrefs.SetInt("musicmute", 0);
        }
        else
        {
            muteMusicButton.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            muteMusicButton.transform.GetChild(0).GetComponent<Image>().enabled = false;
            menuMusicSource.Pause();
            gameMusicSource.Pause();
            musicMuted = true;
            PlayerPrefs.SetInt("musicmute", 1);

        }
        PlayUIClickSound();
    }
}
