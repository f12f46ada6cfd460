/*
 * Holds the four player options (battery, shadows, sound, tutorial), shows them as toggle icons,
 * and applies each change at once. Load reads them from PlayerPrefs as a four-character string
 * along with the saved character index, and Save writes both back. Exit saves and, when the
 * tutorial choice no longer matches the current level, asks MenuState to reset the game. Text and
 * icon colours take their alpha from stateTime, so the screen fades in.
 */
using UnityEngine;

public class SettingState : BaseState
{
    public static SettingState Instance;

    bool enableBattery = true;
    bool enableShadow = true;
    bool enableSound = true;
    bool enableTutorial = true;

    Rect okRect = new Rect(-10, 0, 0, 0);

    Rect batteryRect = new Rect(-10, 0, 0, 0);
    Rect shadowRect = new Rect(-10, 0, 0, 0);
    Rect soundRect = new Rect(-10, 0, 0, 0);
    Rect achievementsRect = new Rect(-10, 0, 0, 0);
    Rect tutorialRect = new Rect(-10, 0, 0, 0);

    Color gray = Color.gray;
    Color white = Color.white;
    Color black = Color.black;

    public SettingState()
    {
        Instance = this;
    }

    public bool IsSoundOn()
    {
        return enableSound;
    }

    public bool TutorialEnabled()
    {
        return enableTutorial;
    }

    public override void Enter()
    {
        speed = 3.0f;
        base.Enter();

        // The three draw colours share stateTime as their alpha, so labels and icons fade in
        // together; Update keeps them in step.
        black.a = gray.a = white.a = stateTime;
    }

    public override void Update()
    {
        black.a = gray.a = white.a = stateTime;

        Util.DisableInput = true;
        base.Update();
        if (Util.MouseDown)
        {
            // One action runs per tap, tested against the rects placed by the previous OnGUI.
            if (okRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                StateMachine.SetState(MenuState.Instance);
            }
            else if (batteryRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                enableBattery = !enableBattery;
                SetFPS(enableBattery);
            }
            else if (shadowRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                enableShadow = !enableShadow;
                SetShadow(enableShadow);
            }
            else if (soundRect.Contains(Util.MousePostionInverse))
            {
                // Sound is toggled before the click plays. The click is therefore heard when
                // turning sound on, but not when turning it off, because the player's
                // AudioListener is already disabled.
                enableSound = !enableSound;
                SetSound(enableSound);
                SoundManager.Instance.PlayGUI();
            }
            else if (achievementsRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                GG.ShowAchievements();
            }
            else if (tutorialRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                // This only flips the flag; its effect comes through Exit, which compares it with
                // the current level.
                enableTutorial = !enableTutorial;
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SoundManager.Instance.PlayGUI();
                StateMachine.SetState(MenuState.Instance);
            }
        }
    }

    public override void OnGUI()
    {
        // lastColor is the fade colour handed over by TransistionState, so the backdrop matches
        // the transition that opened this screen.
        DrawBackground(lastColor, lastColor.a);

        float width = Screen.width;
        float height = Screen.height;
        float buttonSize = Util.Scale(0.18f);
        float buttonPadding = Util.Scale(0.04f);
        float yOffset = buttonPadding * 1.5f;
        float xOffset = buttonPadding * 2.0f;
        float lablePadding = buttonSize * 0.4f;

        // Buttons sit in two rows around the screen centre: tutorial, battery and shadows on top,
        // with sounds and achievements below in the left and right columns. The columns start at
        // width/2 - 1.5*buttonSize - xOffset, width/2 - 0.5*buttonSize and width/2 +
        // 0.5*buttonSize + xOffset, and lablePadding lifts both rows to leave room for the labels
        // underneath.
        tutorialRect = new Rect(width / 2 - (buttonSize * 0.5f + buttonSize + xOffset), height / 2 - (buttonSize + yOffset + lablePadding), buttonSize, buttonSize);

        batteryRect = new Rect(width / 2 + (-buttonSize * 0.5f + 0 * buttonSize), height / 2 - (buttonSize + yOffset + lablePadding), buttonSize, buttonSize);
        shadowRect = new Rect(width / 2 + (-buttonSize * 0.5f + 1 * buttonSize + xOffset), height / 2 - (buttonSize + yOffset + lablePadding), buttonSize, buttonSize);
        soundRect = new Rect(width / 2 - (buttonSize * 0.5f + buttonSize + xOffset), height / 2 + (0 * buttonSize + yOffset - lablePadding), buttonSize, buttonSize);
        achievementsRect = new Rect(width / 2 + (-buttonSize * 0.5f + 1 * buttonSize + xOffset), height / 2 + (0 * buttonSize + yOffset - lablePadding), buttonSize, buttonSize);

        DrawLabel(tutorialRect, "Tutorial");
        DrawLabel(batteryRect, "Battery");
        DrawLabel(shadowRect, "Shadows");
        DrawLabel(soundRect, "Sounds");
        DrawLabel(achievementsRect, "Achievements");

        // An option that is off is drawn in gray; achievements is never dimmed.
        DrawTexture(tutorialRect, MainGame.Instance.textureFlag, !enableTutorial);
        DrawTexture(batteryRect, MainGame.Instance.textureBattery, !enableBattery);
        DrawTexture(shadowRect, MainGame.Instance.textureSunrise, !enableShadow);
        DrawTexture(soundRect, MainGame.Instance.textureSound, !enableSound);
        DrawTexture(achievementsRect, MainGame.Instance.textureGamePad, false);

        okRect = DrawBackButton(MainGame.Instance.textureBack, stateTime);
    }

    public override void Exit()
    {
        Save();

        // A mismatch means the level on screen was built with the other tutorial setting, so the
        // menu resets on its next Update.
        if (enableTutorial != GenerateLevel.Instance.IsTutorialLevel)
        {
            MenuState.Instance.RequestReset = true;
        }
    }

    public void SetFPS(bool _is60)
    {
        // Battery on gives 60 frames per second; off gives 30.
        Application.targetFrameRate = _is60 ? 60 : 30;
    }
    public void SetShadow(bool _enable)
    {
        // Shadows on gives soft shadows on the main directional light; off turns them off.
        MainGame.Instance.mainDirectionalLight.shadows = _enable ? LightShadows.Soft : LightShadows.None;
    }
    public void SetSound(bool _enable)
    {
        // Sound is switched by enabling or disabling the AudioListener on the player character.
        MainGame.Instance.playerCharacter.gameObject.GetComponent<AudioListener>().enabled = _enable;
    }
    public void SetTutorial(bool _enable)
    {
        enableTutorial = _enable;
        Save();
    }

    public void Load()
    {
        // The string holds four characters in battery, shadow, sound, tutorial order; a missing or
        // wrong-length value falls back to all on.
        string setttings = PlayerPrefs.GetString("SETTINGS", "1111");

        if (setttings == null || setttings.Length != 4)
            setttings = "1111";

        // Any character other than '0' counts as on, e.g. "1011" gives battery on, shadows off,
        // sound on, tutorial on.
        enableBattery = setttings[0] != '0';
        enableShadow = setttings[1] != '0';
        enableSound = setttings[2] != '0';
        enableTutorial = setttings[3] != '0';

        // Tutorial is not applied here; it is read through TutorialEnabled.
        SetFPS(enableBattery);
        SetShadow(enableShadow);
        SetSound(enableSound);

        // The saved character index defaults to 1 and is clamped to the range of
        // CharacterState.cInfos. targetX, currentX and CurrentIndex are all set to it, so they
        // agree from the start.
        int index = Mathf.Clamp(PlayerPrefs.GetInt("PLAYER_INDEX", 1), 0, CharacterState.cInfos.Count - 1);
        MainGame.Instance.playerCharacter.targetX = index;
        MainGame.Instance.playerCharacter.currentX = index;
        MainGame.Instance.playerCharacter.CurrentIndex = index;
        Debug.Log("CAleld + " + MainGame.Instance.playerCharacter.CurrentIndex);
    }

    public void Save()
    {
        string setttings = "";
        setttings += enableBattery ? "1" : "0";
        setttings += enableShadow ? "1" : "0";
        setttings += enableSound ? "1" : "0";
        setttings += enableTutorial ? "1" : "0";

        PlayerPrefs.SetString("SETTINGS", setttings);
        // The index is currentX rounded, e.g. 2.4 stores 2.
        PlayerPrefs.SetInt("PLAYER_INDEX", Mathf.RoundToInt(MainGame.Instance.playerCharacter.currentX));
    }

    void DrawLabel(Rect _rect, string _text)
    {
        // The label box is three buttons wide, centred under the button, starts 1.1 button heights
        // down and is 0.4 button high, with the font at 70% of that height.
        _rect.x -= _rect.width * 1.0f;
        _rect.width *= 3.0f;
        _rect.y += _rect.height * 1.1f;
        _rect.height *= 0.4f;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.skin.label.fontSize = (int)(_rect.height * 0.7f);

        // A black copy is drawn one pixel up and left, then a white copy on top, so the text has a
        // dark shadow.
        _rect.x -= 1;
        _rect.y -= 1;
        GUI.color = black;
        GUI.Label(_rect, _text);
        _rect.x += 1;
        _rect.y += 1;
        GUI.color = white;
        GUI.Label(_rect, _text);

    }

    void DrawTexture(Rect rect, Texture2D _texture, bool _dim)
    {
        GUI.color = _dim ? gray : white;
        GUI.DrawTexture(rect, _texture);
    }
}
