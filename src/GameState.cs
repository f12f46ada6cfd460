/*
 * Runs normal play. On entry it hides the title, shows score and rubies and may show a banner ad;
 * it then draws a pause button every frame and switches to the pause state when that button is
 * tapped.
 */
using UnityEngine;

public class GameState : BaseState
{
    public static GameState Instance;

    public Rect pauseRect = new Rect(-10, 0, 0, 0);

    public GameState()
    {
        Instance = this;
    }

    public override void Enter()
    {
        MainGame.Instance.titleScript.Hide();
        ScoreSystem.ShowRuby();
        ScoreSystem.ShowScore();
        base.Enter();

        if (MyAds.SHOW_IN_GAME)
            MyAds.TryShowBannerAds();
    }

    public override void Update()
    {
        base.Update();

        // Pauses only while the player is alive, this state is still current, and the tap hits the
        // rect drawn by the last OnGUI.
        if (Util.MouseDown && !MainGame.Instance.player.dead && StateMachine.CurrentGameState == GameState.Instance && pauseRect.Contains(Util.MousePostionInverse))
        {
            StateMachine.SetState(PauseState.Instance);
        }
    }

    public override void OnGUI()
    {
        float width = Screen.width;
        float height = Screen.height;
        float buttonSize = Util.Scale(0.1f);

        float margin = Util.Scale(0.02f);
        // Pause button is buttonSize square, centred horizontally, margin from the top.
        pauseRect = new Rect(width / 2 - buttonSize / 2, margin, buttonSize, buttonSize);

        GUI.color = Color.white;
        DrawTexture(pauseRect, MainGame.Instance.texturePause, 1f);
    }

    public override void Exit()
    {
        // Hides the banner under the same flag that showed it.
        if (MyAds.SHOW_IN_GAME)
            MyAds.HideBannerAds();
    }

}
