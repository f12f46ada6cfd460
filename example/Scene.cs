// The start's scene: builds what the Unity scene would hold (the GameObjects and components that the game looks up,
// with their inspector fields set and blank placeholders for art and sounds), runs its frames and plays commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using AdmobLib;
using UnityEngine;

/// <summary>
/// Holds the one MainGame it builds and the inactive root of the pool templates. The constructor
/// wires every object and runs one frame, Run turns a command into input and frames, and Print
/// renders the result as text.
/// </summary>
public class Scene
{
    public MainGame main;
    GameObject prefabs;

    public Scene(int? seed, string prefsFile, string adsAddress)
    {
        // This must come before any object is made, so that static state left by an earlier Scene
        // is not seen by this one's components.
        ResetStatics();
        PlayerPrefs.FilePath = prefsFile;
        // Only a given seed makes runs repeat; without one the random state is left as it is.
        if (seed != null) UnityEngine.Random.InitState(seed.Value);

        // Prefab templates sit under an inactive object, so they take no part in the scene.
        prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        GameObject pivot = Make("CameraPivot");
        pivot.transform.position = new Vector3(-1, 0, 3);
        CameraLerpFollow follow = pivot.AddComponent<CameraLerpFollow>();
        // Looks down at 45 degrees onto the pivot: the player's row, a few rows behind and about ten ahead.
        GameObject camera = Make("Main Camera", pivot);
        camera.transform.localPosition = new Vector3(0, 10, -10);
        camera.transform.localRotation = Quaternion.Euler(45, 0, 0);
        camera.AddComponent<Camera>();

        GameObject player = Make("Player");
        player.AddComponent<Collider>().size = new Vector3(0.8f, 1, 0.8f);
        PlayerCharacter playerCharacter = player.AddComponent<PlayerCharacter>();
        player.AddComponent<AudioListener>();
        GameObject rotation = Make("Rotation", player);
        playerCharacter.ParentObject = Make("Characters", rotation);
        playerCharacter.ShowcaseObject = Make("Showcase", pivot);
        playerCharacter.upArrow = Make("UpArrow", pivot);
        playerCharacter.downArrow = Make("DownArrow", pivot);
        // Enum.GetNames lists names in value order, so characterGO[i] is the model for
        // (CHARACTER)i, each with a Box renderer whose material is named after the character.
        playerCharacter.characterGO = Enum.GetNames(typeof(CHARACTER)).Select(name =>
        {
            GameObject character = Make(name, playerCharacter.ParentObject);
            Make("Box", character).AddComponent<Renderer>().material = new Material(name);
            return character;
        }).ToArray();
        follow.MyTarget = player;

        GameObject light = Make("MainLight");
        light.transform.position = new Vector3(0, 10, 0);
        MainLight mainLight = light.AddComponent<MainLight>();
        mainLight.cameraPivot = pivot;

        // The egg and background start inactive, so their components are not woken by
        // FrameLoop.Step until something activates them.
        GameObject egg = Make("Egg", pivot);
        egg.AddComponent<EggShake>();
        egg.SetActive(false);
        GameObject background = Make("BGQuad", pivot);
        background.AddComponent<Renderer>().material = new Material("BGQuad");
        background.SetActive(false);

        GoFactorys factorys = Make("GoFactorys").AddComponent<GoFactorys>();
        // Each pool array follows enum order, so factorys.roads[(int)r] is the pool for road r;
        // only the GRASS template gets a renderer and a toggle between two materials.
        factorys.roads = Prefabs<ROADS>(go =>
        {
            if (go.name != "GRASS") return;
            go.AddComponent<Renderer>().material = new Material("grass");
            GrassMaterialToggle toggle = go.AddComponent<GrassMaterialToggle>();
            toggle.target = go;
            toggle.materialz = new[] { new Material("grassLight"), new Material("grassDark") };
        });
        factorys.items = Prefabs<ITEMS>(go =>
        {
            // Every PAD template dips by 0.2 when used, but only PAD2 spins.
            if (go.name.StartsWith("PAD"))
            {
                ItemInteraction pad = go.AddComponent<ItemInteraction>();
                pad.dipAmount = 0.2f;
                pad.spins = go.name == "PAD2";
                pad.startingSpinSpeed = 30f;
            }
            if (go.name == "SHEEP") go.AddComponent<LookAtPlayer>();
        });
        factorys.extras = Prefabs<EXTRA>(go =>
        {
            if (go.name == "RAIL_LIGHTS") go.AddComponent<RailLights>().railLight = Make("Light", go).AddComponent<Light>();
        });
        // One length per CARS value: (int) of the parsed name indexes this array, so the 11
        // entries cover values 0 to 10, and the last, 12, is the longest collider.
        float[] lengths = { 1.5f, 2f, 1.5f, 1.5f, 2.5f, 2.5f, 4f, 2f, 3f, 4f, 12f };
        factorys.cars = Prefabs<CARS>(go =>
        {
            // The collider spans the car's length along x and 0.8 in z, which Print uses to mark
            // every cell a car covers.
            go.AddComponent<Collider>().size = new Vector3(lengths[(int)Enum.Parse<CARS>(go.name)], 1, 0.8f);
            // Cars whose names start with LOG get a sticky ItemInteraction, and Print draws them
            // as '='.
            if (go.name.StartsWith("LOG")) go.AddComponent<ItemInteraction>().sticky = true;
        });
        factorys.effects = Prefabs<EFFECTS>(go => go.transform.localScale = Vector3.one * 0.2f);

        GameObject game = Make("MainGame");
        main = game.AddComponent<MainGame>();
        main.soundManager = game.AddComponent<SoundManager>();
        main.scoreSystem = game.AddComponent<ScoreSystem>();
        main.generateLevel = game.AddComponent<GenerateLevel>();
        main.generateLevel.RoadsYOffset = new[] { 0f, 0f, 0f, -0.1f, -0.1f };
        main.helperPopup = Make("HelperPopup").AddComponent<HelperPopup>();
        main.titleScript = Make("Title").AddComponent<TitleScript>();
        main.cameraGameObject = camera;
        main.cameraPivot = pivot;
        main.cameraLerpFollow = follow;
        main.playerGameObject = player;
        // PlayerRotation sits on the Rotation object, which parents Characters, so turning it
        // turns whichever character model is shown.
        main.playerRotation = rotation.AddComponent<PlayerRotation>();
        main.playerCharacter = playerCharacter;
        main.GoEgg = egg;
        main.GoBGQuad = background;
        main.EggExplodeParticleSystem = Make("EggExplode", pivot).AddComponent<ParticleSystem>();
        main.mainLight = mainLight;
        main.mainDirectionalLight = light.AddComponent<Light>();
        main.asCar = Make("CarEngine").AddComponent<AudioSource>();
        // 44100 samples at 44100 Hz gives the audio stub a clip one second long, played looping.
        main.asCar.clip = AudioClip.Create("CarEngine", 44100, 1, 44100, false);
        main.asCar.loop = true;
        SeemlessLooper looper = Make("Ambience").AddComponent<SeemlessLooper>();
        // Each ambience clip is 441000 / 44100 = 10 seconds long.
        looper.clip1 = AudioClip.Create("clip1", 441000, 1, 44100, false);
        looper.clip2 = AudioClip.Create("clip2", 441000, 1, 44100, false);
        GameObject ads = Make("Ads");
        ads.AddComponent<MyAds>().address = adsAddress;
        ads.AddComponent<AdmobAdListener>().debug = false;
        // Blank art and sounds are filled in before the first frame, so Awake and Start find no
        // empty Texture2D or AudioClip fields on these four components.
        foreach (Component component in new Component[] { main, main.soundManager, main.scoreSystem, main.helperPopup })
            Placeholders(component);

        // This first frame runs Awake, OnEnable and Start of every component on an active object,
        // then one Update and OnGUI.
        FrameLoop.Step();
        // The engine sound plays on awake, once the settings have set the listener.
        main.asCar.Play();
    }

    /// <summary>
    /// The first-seen value of each settable static field, keyed by field, across the game's and
    /// the engine stubs' types.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>Unity starts a player with fresh static fields; so does each scene here: the first one records
    /// them, later ones put them back, with new empty objects in place of the ones first held.</summary>
    static void ResetStatics()
    {
        if (initialStatics != null)
        {
            foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
                field.Key.SetValue(null, field.Value == null || field.Value is ValueType || field.Value is string ? field.Value : Activator.CreateInstance(field.Value.GetType()));
            return;
        }
        initialStatics = new Dictionary<FieldInfo, object>();
        // If both types share one assembly a type is seen twice, which the dictionary's indexer
        // absorbs.
        foreach (Type type in typeof(MainGame).Assembly.GetTypes().Concat(typeof(FrameLoop).Assembly.GetTypes()))
        {
            // Open generic types have no static storage to read, so they are skipped.
            if (type.ContainsGenericParameters) continue;
            // Running the static constructors first means the recorded values are the initial ones
            // rather than unset defaults.
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly) initialStatics[field] = field.GetValue(null);
        }
    }

    /// <summary>
    /// The new object sits at its parent's origin, or at the world origin when it has no parent.
    /// </summary>
    GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>A pool for each value of the enum, in enum order.</summary>
    GoFactory[] Prefabs<E>(Action<GameObject> setup) where E : struct, Enum
    {
        return Enum.GetNames(typeof(E)).Select(name =>
        {
            GameObject go = Make(name, prefabs);
            setup(go);
            return new GoFactory { go = go };
        }).ToArray();
    }

    /// <summary>Blank art and sounds, named after their fields.</summary>
    static void Placeholders(Component component)
    {
        // GetFields with no flags gives public fields only, so private art or sound fields stay
        // empty.
        foreach (FieldInfo field in component.GetType().GetFields())
        {
            if (field.FieldType == typeof(Texture2D)) field.SetValue(component, new Texture2D(256, 256) { name = field.Name });
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, AudioClip.Create(field.Name, 44100, 1, 44100, false));
        }
    }

    /// <summary>
    /// "none" when no state machine state is current.
    /// </summary>
    public static string State => StateMachine.CurrentGameState?.GetType().Name ?? "none";
    /// <summary>
    /// The same default as the Time stub: with targetFrameRate unset (-1), 60 frames make a second.
    /// </summary>
    int FrameRate => Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) FrameLoop.Step();
    }

    /// <summary>Runs one command, then about a quarter second of frames, and returns the screen.</summary>
    public string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : null;
        // Mouse coordinates count y from the bottom, so the middle of 720 by 1280 is (360, 640).
        Vector3 middle = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        switch (words[0])
        {
            case "tap":
                if (argument == null)
                {
                    Drag(middle, middle);
                    break;
                }
                // GUI.draws holds the last frame's draws; the last matching one is taken because
                // it is drawn on top.
                GUIDraw target = GUI.draws.LastOrDefault(d => d.texture == argument && d.rect.width > 0);
                if (target == null) return "no " + argument + " on screen";
                // GUI rects count y from the top, so a texture centred at y 200 is pressed at
                // mouse y 1280 - 200 = 1080.
                Vector3 at = new Vector3(target.rect.center.x, Screen.height - target.rect.center.y, 0);
                Drag(at, at);
                break;
            case "swipe":
                // A swipe moves a quarter of the screen: 180 pixels sideways or 320 up or down at
                // 720 by 1280.
                Vector3 way = argument == "left" ? new Vector3(-Screen.width / 4f, 0, 0) : argument == "right" ? new Vector3(Screen.width / 4f, 0, 0)
                    : argument == "up" ? new Vector3(0, Screen.height / 4f, 0) : argument == "down" ? new Vector3(0, -Screen.height / 4f, 0)
                    : throw new ArgumentException("swipe left, right, up or down");
                Drag(middle, middle + way);
                break;
            case "wait":
                // Seconds times frame rate, rounded: "wait 1.5" at 60 fps runs 90 frames, then the
                // usual quarter second after the switch.
                Frames((int)Math.Round(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture) * FrameRate));
                break;
            case "key":
                // The key is reported by GetKeyDown only during the one frame stepped next, since
                // EndFrame clears the keys.
                Input.PressKey(argument);
                FrameLoop.Step();
                break;
            case "background":
            case "foreground":
                // Only components already woken receive the message, with true for background and
                // false for foreground.
                FrameLoop.SendToAll("OnApplicationPause", words[0] == "background");
                break;
            case "closead":
                AdmobAd.Instance().CloseInterstitialAd();
                break;
            default:
                // Help text is returned without running any frames.
                return "commands: tap [NAME], swipe left|right|up|down, wait SECONDS, key K, background, foreground, closead";
        }
        // 60 / 4 gives 15 frames after every command.
        Frames(FrameRate / 4);
        return Print();
    }

    /// <summary>Presses at from, moves to to over a few frames and releases.</summary>
    void Drag(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.mouseButtonHeld = true;
        FrameLoop.Step();
        // A tap presses and releases at the same spot, so the loop is skipped; a swipe right from
        // (360, 640) passes x 390, 420 and on up to 540 over six frames.
        for (int i = 1; i <= 6 && from.x + from.y != to.x + to.y; i++)
        {
            Input.mousePosition = from + (to - from) * (i / 6f);
            FrameLoop.Step();
        }
        // The release frame comes after the last move, so the game sees the whole drag before the
        // button goes up.
        Input.mouseButtonHeld = false;
        FrameLoop.Step();
    }

    /// <summary>Grey, as a locked character's name or a setting that is off.</summary>
    static string Dim(GUIDraw d)
    {
        // A colour whose brightest channel is strictly between 0.1 and 0.9 counts as dim: grey
        // (0.5, 0.5, 0.5) does, white and black do not.
        float brightest = Math.Max(d.color.r, Math.Max(d.color.g, d.color.b));
        return brightest > 0.1f && brightest < 0.9f ? " (dim)" : "";
    }

    /// <summary>The state, the texts and textures drawn in the last frame, the sounds heard since the last print,
    /// the ads and a top-down map of the rows around the player.</summary>
    public string Print()
    {
        // The title counts as on screen while its x lies within 5 units of the origin.
        bool title = Math.Abs(main.titleScript.transform.position.x) < 5;
        StringBuilder screen = new StringBuilder("state: " + State + (title ? ", title" : "") + "\n");
        // Draws with zero width or no opacity are left out, as nothing of them shows.
        List<GUIDraw> drawn = GUI.draws.Where(d => d.rect.width > 0 && d.color.a > 0).ToList();
        // A text is drawn with black outline copies first: its own colour is the last one.
        screen.Append("texts: " + string.Join(" | ", drawn.Where(d => d.text != null).GroupBy(d => d.text).Select(g => "\"" + g.Key + "\"" + Dim(g.Last()))) + "\n");
        // The dim mark is added before Distinct, so one texture drawn both dim and bright is
        // listed twice.
        screen.Append("textures: " + string.Join(", ", drawn.Where(d => d.texture != null && d.texture != "WhitePixel").Select(d => d.texture + Dim(d)).Distinct()) + "\n");
        screen.Append("sounds: " + string.Join(", ", AudioSource.heard) + "\n");
        // Clearing the list makes each print show only the sounds started since the one before.
        AudioSource.heard.Clear();
        screen.Append("ads: " + (AdmobAd.Instance().BannerShowing ? "banner " : "") + (AdmobAd.Instance().InterstitialShowing ? "full-screen" : "") + "\n");

        Vector3 p = main.playerGameObject.transform.position;
        int px = Mathf.RoundToInt(p.x), pz = Mathf.RoundToInt(p.z);
        RailLights[] railLights = UnityEngine.Object.FindObjectsOfType<RailLights>();
        // Twelve rows, from 8 ahead of the player down to 3 behind, with the farthest row printed
        // first.
        for (int z = pz + 8; z >= pz - 3; z--)
        {
            RoadInfo road = GenerateLevel.Instance.GetRoadInfo(z);
            if (road == null) continue;
            // Eleven cells for x from -5 to 5; cell x + 5 holds column x.
            char[] cells = "...........".ToCharArray();
            foreach (ItemInfo item in road.items ?? new List<ItemInfo>())
                if (item.xIndex >= -5 && item.xIndex <= 5)
                    cells[item.xIndex + 5] = "ooBTTTTTT*S"[(int)item.itemType];
            CarSpawner spawner = CarSpawners.Instance.GetCarSpawner(z);
            foreach (CarInfo car in spawner?.carInfos ?? new List<CarInfo>())
            {
                Bounds bounds = car.carGO.GetComponent<Collider>().bounds;
                for (int x = -5; x <= 5; x++)
                    if (bounds.min.x < x + 0.5f && bounds.max.x > x - 0.5f)
                        cells[x + 5] = car.carType == CARS.RAILS ? '#' : car.carType >= CARS.LOG1 ? '=' : 'C';
            }
            // The player is drawn last, over items and cars, and only when inside the eleven
            // columns.
            if (z == pz && px >= -5 && px <= 5) cells[px + 5] = main.player.dead ? 'X' : '@';
            string label = road.roadType.ToString();
            if (road.extra != null && road.extra.Any(e => e.extraType == EXTRA.DASH_LINE)) label += " dashes";
            // A row gets "lights" when a RailLights on it has its light enabled.
            if (railLights.Any(l => Mathf.RoundToInt(l.transform.position.z) == z && l.railLight.enabled)) label += " lights";
            // The row number is right-aligned in four characters so the cells line up.
            screen.Append($"{z,4} {new string(cells)} {label}\n");
        }
        return screen.ToString();
    }
}
