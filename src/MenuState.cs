/*
 * Runs the title menu. A bottom row of buttons opens characters, the egg screen, settings or the
 * leaderboards, and any other tap, or the player starting to move, begins play. A game reset can
 * be requested through RequestReset and is carried out on the next Update here. The other screens
 * are opened through TransistionState with a fade colour.
 */
using UnityEngine;

public class MenuState : BaseState
{
    public static MenuState Instance;

    /// <summary>
    /// Set from outside, e.g. by SettingState.Exit, and cleared after every Update, so one request
    /// causes exactly one Reset.
    /// </summary>
    public bool RequestReset = false;

    public Rect characterRect = new Rect(-10, 0, 0, 0);
    public Rect leaderBoardRect = new Rect(-10, 0, 0, 0);
    public Rect settingRect = new Rect(-10, 0, 0, 0);
    public Rect gambleRect = new Rect(-10, 0, 0, 0);

    public MenuState()
    {
        Instance = this;
    }

    public override void Enter()
    {
        MainGame.Instance.titleScript.Show();
        ScoreSystem.HideScore();
        ScoreSystem.HideRuby();

        speed = 2f;
        base.Enter();

        MainGame.Instance.helperPopup.ShowTap();
        MainGame.Instance.helperPopup.HideSwipe();

        MainGame.Instance.mainLight.Init();
    }

    public override void Update()
    {
        base.Update();

        // Runs a pending reset once; the flag is cleared below whether or not it was set.
        if (RequestReset)
        {
            MainGame.Instance.Reset();
        }

        RequestReset = false;

        if (Util.MouseDown)
        {
            // The checks run in order with else-if, so one action fires per tap, and a tap that
            // misses all four buttons starts the game.
            if (characterRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                StateMachine.SetState(TransistionState.GetInstance(CharacterState.Instance, true, Color.black));
            }
            else if (leaderBoardRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                // Leaderboards open over the menu without changing state.
                GG.ShowAllLeaderboards();
            }
            else if (settingRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                StateMachine.SetState(TransistionState.GetInstance(SettingState.Instance, true, new Color(0f, 0f, 0.2f), 0.8f));
            }
            else if (gambleRect.Contains(Util.MousePostionInverse))
            {
                SoundManager.Instance.PlayGUI();
                StateMachine.SetState(TransistionState.GetInstance(GambleState.Instance, true, Color.black));
            }
            else
            {
                StateMachine.SetState(GameState.Instance);
            }
        }
        else
        {
            // Play also begins without a tap once the player reports that it has started moving.
            if(MainGame.Instance.player.StartedToMove)
                StateMachine.SetState(GameState.Instance);
        }

        Util.TestGUIDisable(characterRect);
        Util.TestGUIDisable(leaderBoardRect);
        Util.TestGUIDisable(settingRect);
        Util.TestGUIDisable(gambleRect);
    }

    public override void OnGUI()
    {
        float width = Screen.width;
        float height = Screen.height;
        float buttonSize = Util.Scale(0.18f);

        float margin = Util.Scale(0.02f);
        // All four buttons sit on the bottom edge, margin above it: character and egg from the
        // left, settings and leaderboard from the right. The egg slot becomes a zero-size rect
        // once every character is unlocked, so it draws nothing and takes no taps.
        characterRect = new Rect(margin, height - buttonSize - margin, buttonSize, buttonSize);
        gambleRect = MainGame.Instance.playerCharacter.UnlockedAll() ? new Rect(-10, 0, 0, 0) : new Rect(margin + buttonSize + margin, height - buttonSize - margin, buttonSize, buttonSize);
        settingRect = new Rect(width - margin - buttonSize, height - buttonSize - margin, buttonSize, buttonSize);
        leaderBoardRect = new Rect(width - margin - buttonSize - margin - buttonSize, height - buttonSize - margin, buttonSize, buttonSize);

        GUI.color = Color.white;
        GUI.DrawTexture(characterRect, MainGame.Instance.textureRabbit);
        GUI.DrawTexture(leaderBoardRect, MainGame.Instance.textureCrown);
        GUI.DrawTexture(settingRect, MainGame.Instance.textureCog);
        GUI.DrawTexture(gambleRect, MainGame.Instance.textureGamble);

        // The white cover fades out as stateTime goes from 0 to 1.
        float showCaseAlpha = 1.0f - stateTime;
        DrawBackground(Color.white, showCaseAlpha);
    }
    public override void Exit()
    {
        MainGame.Instance.helperPopup.HideTap();
    }
}
