/*
 * Shows one image over black at start-up in three phases. The image fades in as stateTime reaches
 * 1, holds while showTime fills, and fades out while fadeTime empties; then the menu opens. At
 * fadeSpeed 5.5 the hold and the fade-out each take about 0.18 s.
 */
using UnityEngine;

public class SplashState : BaseState
{
    public static SplashState Instance;

    float showTime = 0.0f;
    float fadeTime = 0.0f;
    float fadeSpeed = 5.5f;

    public SplashState()
    {
        Instance = this;
    }

    public override void Enter()
    {
        speed = fadeSpeed;
        showTime = 0f;
        fadeTime = 1f;
        base.Enter();
    }

    public override void Update()
    {
        Util.DisableInput = true;
        base.Update();

        // Clamp01 makes the counters land exactly on 1 and 0, which the equality checks depend on.
        if (stateTime == 1)
        {
            showTime = Mathf.Clamp01(showTime + Time.deltaTime * fadeSpeed);
            if (showTime == 1)
            {
                fadeTime = Mathf.Clamp01(fadeTime - Time.deltaTime * fadeSpeed);
                if (fadeTime == 0)
                {
                    StateMachine.SetState(MenuState.Instance);
                }
            }
        }
    }

    public override void OnGUI()
    {
        DrawBackground(Color.black, 1f);
        // The alpha is the smaller of the two values, so it follows stateTime up and fadeTime
        // down.
        DrawSplashBackground(Color.white, ((fadeTime < stateTime) ? fadeTime : stateTime), MainGame.Instance.textureBack);
    }

    public override void Exit()
    {

    }
}
