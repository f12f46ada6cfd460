/*
 * Fades the screen to a colour, then switches to a target state. Callers first call GetInstance,
 * which stores the target, direction and colour in static fields and returns the single instance,
 * and then pass that instance to StateMachine.SetState. A later GetInstance overwrites these
 * settings.
 */
using UnityEngine;

public class TransistionState : BaseState
{
    static TransistionState Instance;

    static BaseState targetState;
    static bool isUp;

    static Color color;

    bool pause = false;

    public TransistionState()
    {
        Instance = this;
    }

    public static TransistionState GetInstance(BaseState _targetState, bool _isUp, Color _color = default(Color), float _alpha = 1.0f)
    {
        // The alpha argument replaces the colour's own alpha, so the default colour becomes opaque
        // black.
        color = _color;
        color.a = _alpha;
        targetState = _targetState;
        isUp = _isUp;
        return Instance;
    }

    public override void Enter()
    {
        speed = 2.0f;
        base.Enter();

        pause = true;

        if (StateMachine.PreviousGameState == DeadState.Instance)
        {
            if (MyAds.SHOW_FULLSCREEN) { }
            else
                MyAds.TryShowBannerAds();
        }
    }

    public override void Update()
    {
        Util.DisableInput = true;
        base.Update();

        if (stateTime == 1)
        {
            // When going to the menu, the first frame at stateTime 1 resets the game while the
            // screen is covered, and the switch happens on the next frame; other targets switch at
            // once.
            if (pause == true && targetState == MenuState.Instance)
            {
                pause = false;
                MainGame.Instance.Reset();
            }
            else
            {
                StateMachine.SetState(targetState);
                // The fade colour is handed to the target as lastColor, which SettingState uses
                // for its backdrop.
                targetState.lastColor = color;
            }
        }
    }

    public override void OnGUI()
    {
        // The up curve rises from 0 to 1 and the down curve falls from 1 to 0; at stateTime 0.5
        // both give about 0.71. The result is scaled by color.a, so a 0.8 alpha peaks at 0.8.
        float a = isUp ? Mathf.Sin(Mathf.PI * (stateTime * 0.5f)) : Mathf.Sin(Mathf.PI * (stateTime * 0.5f + 0.5f));
        DrawBackground(color, a * color.a);
    }

    public override void Exit()
    {
        if (MyAds.SHOW_FULLSCREEN) { }
        else
        {
            MyAds.HideBannerAds();
        }
    }
}
