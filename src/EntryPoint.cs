/*
 * Boots the game. Awake sets up logging and a start-up quality level. Update then registers
 * services one step per frame until ServiceRepository reports them initialized, loads the starting
 * scenes additively, and from then on ticks the UpdatableService every frame. Until the game
 * counts as loaded, it polls for the main menu, a CameraManager and a Terrain-tagged object; it
 * then starts the loading screen's tweens, whose callback destroys the screen. Each level-loaded
 * event requests an FPS sample, which can move the quality level up or down.
 */
using commons.logging;
using game.services;
using UnityEngine;

public class EntryPoint : MonoBehaviour {
    //SAMPING
    private const float FPS_SAMPING_DELAY = 3f; // how long does FPS sampling begin after level loading
    private const float FPS_SAMPLING_DURATION = 5f; // duration of FPS sampling
    private const float LOW_QUALITY_FPS_THRESHOLD = 15f; // the threshold from which the graphic quality is considered as low
    private const float HIGH_QUALITY_FPS_THRESHOLD = 30f; // the threshold from which the graphic quality is considered as high

    //LOADING
    //Setup on the EntryPoint GameObject.
    public GameObject loadingScreen;
    private bool _isGameLoaded = false;

    /// <summary>
    /// Requested waits out FPS_SAMPING_DELAY, Started counts frames for FPS_SAMPLING_DURATION, and
    /// Stopped stays idle until the next level load.
    /// </summary>
    private enum FPSSampingState
    {
        Requested,
        Started,
        Stopped
    }
    private FPSSampingState _fpsSampingState;
    /// <summary>
    /// Index of the next InitializeServices case. It is post-incremented after each call, so one
    /// step runs per frame.
    /// </summary>
    private int _servicesInitializationStep = 0;

    private float _fpsSamplingStartTime;
    private int _fpsSamplingStartFrameCount;

    private void Start() {
        // -1 is Unity's SleepTimeout.NeverSleep, so the device screen does not dim during play.
        Screen.sleepTimeout = -1;
    }

    void Awake() {
        _fpsSampingState = FPSSampingState.Stopped;
        _servicesInitializationStep = 0;
        Input.multiTouchEnabled = false;
        // Debug builds log to Unity's console and, outside the editor, also through an NGUI
        // appender; release builds use a console appender.
        if(Debug.isDebugBuild) {
            if (!Application.isEditor) {
                LoggerManager.AddAppender(new NGUILoggerAppender());
            }
            LoggerManager.AddAppender(new UnityLogAppender());
        }
        else {
            LoggerManager.AddAppender(new ConsoleAppender());
        }
        InitializeQualityLevel();
    }

    void Update() {
        if(!ServiceRepository.initialized) {
            // The post-increment makes the first call step 0; step 5 sets initialized. The game
            // therefore loads during the sixth frame's Update, and later frames skip this block.
            InitializeServices(_servicesInitializationStep++);
            if(ServiceRepository.initialized) {
                LoadGame();
            }
            else {
                // Returning here stops the UpdatableService lookup below from running before step
                // 1 has registered it.
                return;
            }
        }
        ServiceRepository.GetService<commons.services.UpdatableService>().Update();

        if (_isGameLoaded) {
            UpdateFPSSamping();
        }
        else {
            // Loading counts as done only when all three objects from the additive scenes exist.
            // This is polled every frame until it is true and is never checked again.
            _isGameLoaded = FindObjectOfType(typeof(MainMenu)) != null &&
                            FindObjectOfType(typeof(CameraManager)) != null &&
                            GameObject.FindGameObjectWithTag("Terrain") != null;
            if (_isGameLoaded && loadingScreen != null) {
                // Enabling the tweeners plays the loading screen's exit tween;
                // LoadingScreenTweenCallback destroys the screen when the tween ends.
                UITweener[] tweeners = loadingScreen.GetComponentsInChildren<UITweener>();
                for (int i = 0; i < tweeners.Length; i++) {
                    tweeners[i].enabled = true;
                }
            }
        }
    }

    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // On Android the back button is reported as Escape, so it also quits.
            Application.Quit();
        }
    }

    //Setup on the UITweener on the loadinScreen gameobject > the callback is called when the tween has finished.
    void LoadingScreenTweenCallback() {
        Destroy(loadingScreen);
    }

    #region Game
    private void LoadGame() {
        // A GameObject tagged AutoStartLevelTrick names a level to load right after Terrain and
        // Base, in place of Game Menu. The marker and the loading screen are then destroyed at
        // once instead of waiting for the tween.
        GameObject autoStartLevel = GameObject.FindWithTag("AutoStartLevelTrick");
        if (autoStartLevel != null) {
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Terrain");
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Base");
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive(autoStartLevel.name);
            Destroy(autoStartLevel);
            Destroy(loadingScreen);
            print("---> Start of clean things");
        }
        else {
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Terrain");
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Base");
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("Game Menu");
        }
    }
    #endregion

    #region FPS Sampling

    private void RequestFPSSampling() {
        _fpsSampingState = FPSSampingState.Requested;
        // The stored value is a future start time: a level loaded at Time.time 10 starts sampling
        // once Time.time passes 13.
        _fpsSamplingStartTime = Time.time + FPS_SAMPING_DELAY;
    }

    private void StartFPSSampling() {
        _fpsSampingState = FPSSampingState.Started;
        _fpsSamplingStartTime = Time.time;
        _fpsSamplingStartFrameCount = Time.frameCount;
    }

    private void UpdateFPSSamping() {
        // This only runs once _isGameLoaded is true, so a request made earlier starts as soon as
        // loading finishes. A sample that has just started cannot stop in the same call, because
        // FPS_SAMPLING_DURATION must pass first.
        if (_fpsSampingState == FPSSampingState.Requested && Time.time > _fpsSamplingStartTime) {
            StartFPSSampling();
        }
        if (_fpsSampingState == FPSSampingState.Started && Time.time - _fpsSamplingStartTime > FPS_SAMPLING_DURATION) {
            StopFPSSamping();
        }
    }

    private void StopFPSSamping() {
        _fpsSampingState = FPSSampingState.Stopped;
        // Average FPS over the window of about 5 s. For example, 60 frames gives 12, which is
        // below 15, so the quality drops to 0; 120 frames gives 24, which lies between the
        // thresholds and leaves the level unchanged.
        var numFrames = Time.frameCount - _fpsSamplingStartFrameCount;
        var duration = Time.time - _fpsSamplingStartTime;
        AdjustQualityLevel(numFrames / duration);
    }

    private void AdjustQualityLevel(float fps) {
        if(Application.platform == RuntimePlatform.Android) {
            // Android keeps the quality level chosen at start-up
            return;
        }
        if (fps < LOW_QUALITY_FPS_THRESHOLD) {
            // too much laggy => low graphics
            SetQualityLevel(0);
        }
        else if (fps > HIGH_QUALITY_FPS_THRESHOLD) {
            // no so laggy device => medium graphics
            SetQualityLevel(1);
        }
    }

    private void InitializeQualityLevel() {
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            // Keep the default quality level on iOS
        }
        else if (Application.platform == RuntimePlatform.Android) {
            SetQualityLevel(0);
        }
        else {
            SetQualityLevel(1);
        }
    }

    private void SetQualityLevel(int level) {
        // Clamping keeps the index valid for the project's quality list; with a single quality
        // level, both 0 and 1 become 0. The comparison skips a redundant switch, and true also
        // applies expensive changes such as anti-aliasing.
        level = Mathf.Clamp(level, 0, QualitySettings.names.Length - 1);
        if (level != QualitySettings.GetQualityLevel()) {
            QualitySettings.SetQualityLevel(level, true);
        }
    }


    #endregion

    /// <summary>
    /// Steps are ordered by dependency. LoadLevelService (step 0) is needed by LoadGame.
    /// UpdatableService (step 1) must exist before step 3 adds the network service to it.
    /// ScoreService (step 2) is initialized in step 5, after everything else is registered. Steps
    /// past 5 do nothing.
    /// </summary>
    private void InitializeServices(int step) {
        switch (step) {
            case 0:
                ServiceRepository.RegisterService(new ConstantsService());
                ServiceRepository.RegisterService(new RaceService());
                ServiceRepository.RegisterService(new PauseService());
                ServiceRepository.RegisterService(new RestartService());
                ServiceRepository.RegisterService(new HUDService());
                LoadLevelService loadLevelService = gameObject.AddComponent<LoadLevelService>();
                ServiceRepository.RegisterService(loadLevelService);
                // Every additive level load raises this event, which resets the FPS sampling
                // request even while a sample is in progress.
                loadLevelService.onLevelLoadedEvent += delegate(string levelName)
                {
                    RequestFPSSampling();
                };
                break;
            case 1:
                ServiceRepository.RegisterService(new commons.services.UpdatableService());
                break;
            case 2:
                commons.services.UserPreferenceService preferenceService = new unity.uCommons.services.UnityUserPreferenceService();
                // The Unity-backed preference store is wrapped, so the registered
                // UserPreferenceService is the EncryptedUserPreferenceService around it.
                preferenceService = new commons.services.EncryptedUserPreferenceService(preferenceService);
                ServiceRepository.RegisterService(preferenceService);
                ServiceRepository.RegisterService(new ScoreService());
                break;
            case 3:
                game.services.network.NetworkService networkService = new game.services.network.DefaultNetworkService(
                new commons.network.http.HttpRequestSender(
                new unity.uCommons.network.http.UnityHttpRequestFactory(),
                utils.NetworkConstants.GAME_SERVER_URL));
                ServiceRepository.RegisterService(networkService);
                // As an updatable, the network service is ticked each frame from Update through
                // the UpdatableService.
                ServiceRepository.GetService<commons.services.UpdatableService>().AddUpdatable(networkService);
                ServiceRepository.RegisterService(new game.services.networkScore.NetworkScoreService());
                break;
            case 4:
                // The web player gets a JSFacebookClient built with this MonoBehaviour; every
                // other platform gets the DefaultFacebookClient.
                selrilio.social.facebook.FacebookClient facebookClient = (Application.isWebPlayer) ? new selrilio.social.facebook.JSFacebookClient(this) : (selrilio.social.facebook.FacebookClient) new selrilio.social.facebook.DefaultFacebookClient();
                selrilio.social.facebook.FacebookService facebookService = new selrilio.social.facebook.FacebookService(facebookClient, selrilio.social.facebook.FacebookSettings.appId);
                ServiceRepository.RegisterService<selrilio.social.facebook.FacebookService>(facebookService);
                // The same FacebookService instance is registered under its own type and under
                // SocialService, so either lookup returns it.
                ServiceRepository.RegisterService<SocialService>(facebookService);
                ServiceRepository.RegisterService(new PlayerNameService());

                break;
            case 5:
                // Set before ScoreService.Initialize, so anything that call does already sees the
                // repository as initialized.
                ServiceRepository.initialized = true;
                ServiceRepository.GetService<ScoreService>().Initialize();
                break;
            default:
                break;
        }

    }
}
