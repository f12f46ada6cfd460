/*
 * Wires the scene objects together and runs the frame loop in a fixed order. Awake sets the static
 * Instance, caps the frame rate, starts the state machine, loads settings and enters the menu
 * state; Start places the player at the origin and builds the first level and car spawners. Each
 * Update runs ads, sound, input, the current state, player, level, cars and score, then moves one
 * car sound to the nearest active car and fades its volume.
 */
using UnityEngine;

public class MainGame : MonoBehaviour {

    public Texture2D WhitePixel;

    public static MainGame Instance;
    public SoundManager soundManager;
    public GameObject cameraGameObject;

    public GameObject GoBGQuad;

    //Camera position
    public CameraLerpFollow cameraLerpFollow;
    public GameObject cameraPivot;
    
    public GameObject playerGameObject;
    public PlayerRotation playerRotation;
    public PlayerCharacter playerCharacter;
    public GameObject GoEgg;

    public CarSpawners carSpawner = new CarSpawners();

    public GenerateLevel generateLevel;

    public HelperPopup helperPopup;
    public ScoreSystem scoreSystem;
    public TitleScript titleScript;

    public Light mainDirectionalLight;

    public Texture2D textureBattery;
    public Texture2D textureCog;
    public Texture2D textureSound;
    public Texture2D textureGamePad;
    public Texture2D textureHelp;
    public Texture2D textureCrown;
    public Texture2D textureRabbit;

    public Texture2D textureBack;
    public Texture2D textureForward;
    public Texture2D textureSunrise;
    public Texture2D textureFlag;
    public Texture2D textureReset;

    public Texture2D textureGamble;
    public Texture2D texturePause;

    public Texture2D textureCD3;
    public Texture2D textureCD2;
    public Texture2D textureCD1;

    public ParticleSystem EggExplodeParticleSystem;

    public Player player = new Player();

    public MainLight mainLight;

    public AudioSource asCar;
    
    void Awake()
    {
        Debug.Log("Called");

        // Assigned first because GetPlayerPosition and GetPlayerZ reach the player through
        // Instance; called before Awake they throw a NullReferenceException.
        Instance = this;
        
        Application.targetFrameRate = 60;
        
        BaseState.WhitePixel = WhitePixel;
        CharacterState.Init();
        StateMachine.Start();
        SettingState.Instance.Load();        
        StateMachine.SetState(MenuState.Instance);

        scoreSystem.LoadSettings();        
        soundManager.Init();
    }
    
    void Start()
    {
        playerCharacter.Init();
        playerRotation.Reset();
        playerGameObject.transform.position = new Vector3(0f, 0f, 0f);
        Util.Update();
        player.SetGameObject(this.playerGameObject);
        carSpawner.Init();
        generateLevel.InitBuild();
        generateLevel.UpdateBuild();
        player.Start();

        mainLight.Init();
    }
    
    void Update()
    {
        MyAds.Update();
        SoundManager.Instance.UpdateAll();

        Util.Update();

        // While an interstitial is on screen, input is disabled every frame, after Util.Update
        // clears the flag and before the state machine runs in this frame.
        if (AdmobAdListener.InterstitialVisible)
        {
            Util.DisableInput = true;
        }

        StateMachine.Update();

        player.Update();

        generateLevel.UpdateBuild();
        carSpawner.Update();

        scoreSystem.MyUpdate();
        
        // Finds the active car nearest the player by squared distance, which ranks cars the same
        // as real distance without a square root: cars 3 and 4 units away give 9 and 16, so the
        // first wins.
        float minDist = float.MaxValue;

        Transform closestTransform = null;

        Vector3 playerP = GetPlayerPosition();

        for (int i = 0; i < CarInfo.activeCars.Count; i++)
        {
            var dist = (playerP - CarInfo.activeCars[i].position).sqrMagnitude;

            if (dist < minDist)
            {
                closestTransform = CarInfo.activeCars[i];
                minDist = dist;
            }
        }

        if (closestTransform != null)
        {
            asCar.transform.position = closestTransform.position;
        }
        else
        {
            // With no active car the sound is moved far from the player.
            asCar.transform.position = new Vector3(-10000,0,0);
        }

        // Lerp by Time.deltaTime closes that fraction of the gap each frame: at 60 fps a volume of
        // 0.8 heading to 0 becomes about 0.787, so fades take seconds rather than one frame.
        if (StateMachine.CurrentGameState == CharacterState.Instance || StateMachine.CurrentGameState == GambleState.Instance)
        {
            asCar.volume = Mathf.Lerp(asCar.volume, 0f, Time.deltaTime);
        }
        else
        {
            asCar.volume = Mathf.Lerp(asCar.volume, 0.8f, Time.deltaTime);
        }
    }

    
    /// <summary>
    /// Unity passes false when the app resumes, so the pause state is entered on return to a live
    /// player who was playing or already paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        bool isPaused = 
        (!MainGame.Instance.player.dead && (StateMachine.CurrentGameState == GameState.Instance || StateMachine.CurrentGameState == PauseState.Instance) );
        
        if(isPaused && !pauseStatus)
        {
            StateMachine.SetState(PauseState.Instance);
        }
    }



    public void OnGUI()
    {
        // In Unity's immediate-mode GUI later calls draw on top, so the state machine's GUI covers
        // the popup and score.
        helperPopup.MyOnGUI();
        
        scoreSystem.MyOnGUI();
        
        StateMachine.OnGUI();
    }

    /// <summary>
    /// Repeats Start's setup but resets the character instead of calling Init, and also resets the
    /// camera follow and score; the car sound waits at x = 10000 until Update moves it.
    /// </summary>
    public void Reset()
    {        
        cameraPivot.GetComponent<CameraLerpFollow>().Reset();
        scoreSystem.Reset();

        playerRotation.Reset();
        playerCharacter.ResetCharacter();
        playerGameObject.transform.position = new Vector3(0f, 0f, 0f);
        asCar.transform.position = new Vector3(10000, 0, 0);

        Util.Update();
        carSpawner.Init();
        generateLevel.InitBuild();
        generateLevel.UpdateBuild();
        player.Start();

        mainLight.Init();
    }

    public static Vector3 GetPlayerPosition()
    {
        return MainGame.Instance.player.currentPosition;
    }

    public static float GetPlayerZ()
    {
        return MainGame.Instance.player.currentPosition.z;
    }
}
