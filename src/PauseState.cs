/*
 * Freezes play by holding Time.timeScale at 0 and muting sound, then waits for a tap. After the
 * tap it counts down 3, 2, 1 with a sound on each step and returns to GameState; Exit restores
 * time and sound.
 */
using UnityEngine;

public class PauseState : BaseState
{
    public static PauseState Instance;

    bool showingAgain = false;
    int countDown = 3;
    float countDownTimer = 1;

    public PauseState()
    {
        Instance = this;
    }

    public override void Enter()
    {
        // With timeScale at 0, Unity's Time.deltaTime is 0, so this state steps its timers by a
        // fixed 0.033 per frame instead.
        Time.timeScale = 0f;
        speed = 1f;
        base.Enter();

        showingAgain = false;

        countDown = 3;
        countDownTimer = 1;

        SoundManager.Instance.Pause();

        MyAds.TryShowBannerAds();
    }
    public override void Update()
    {
        Time.timeScale = 0f;
        Util.DisableInput = true;
        base.Update();

        // stateTime is advanced here by the fixed step and takes about 31 frames to fill at speed
        // 1.
        stateTime = Mathf.Clamp01(stateTime + 0.033f * speed);

        if (showingAgain == false)
            SoundManager.Instance.Pause();

        if (Util.MouseDown)
        {
            showingAgain = true;
        }

        // This fires while the timer still holds its starting 1, which gives the sound for 3;
        // later numbers get their sound from the step below.
        if (countDownTimer == 1.0f)
            if (showingAgain)
                SoundManager.Instance.PlayCountdown();

        if (showingAgain)
        {
            // Each number lasts about 31 frames (1 / 0.033). A sound plays as the number changes,
            // and reaching 0 resumes the game.
            countDownTimer -= 0.033f;
            if (countDownTimer <= 0)
            {
                countDownTimer += 1;
                countDown -= 1;
                SoundManager.Instance.PlayCountdown();
                
                if (countDown <= 0)
                {
                    StateMachine.SetState(GameState.Instance);
                }
            }
        }

    }
    public override void OnGUI()
    {
        DrawBackground(Color.white, 0.5f);

        if(showingAgain)
        {
            if(countDown == 3)
                DrawSplashBackground(Color.white, 0.5f, MainGame.Instance.textureCD3);
            if (countDown == 2)
                DrawSplashBackground(Color.white, 0.5f, MainGame.Instance.textureCD2);
            if (countDown == 1)
                DrawSplashBackground(Color.white, 0.5f, MainGame.Instance.textureCD1);
        }
        else
        {
            DrawSplashBackground(Color.white, 0.5f, MainGame.Instance.texturePause);
        }
    }

    public override void Exit()
    {
        Time.timeScale = 1;
        SoundManager.Instance.Resume();

        MyAds.HideBannerAds();
    }

}
