/*
 * Runs the egg screen, where the player spends rubies on a random character unlock. Enter freezes
 * the camera and player input and shows the egg. A tap on the buy button takes the price off the
 * ruby total, saves it, and starts a shake whose length comes from the gamble sound. When that
 * timer runs out, Update bursts the egg, unlocks and showcases a character and starts a flashing
 * name band. OnGUI rebuilds the button rects each frame and Update tests taps against them, so a
 * button given a zero-size rect cannot be hit; Exit undoes the showcase, the camera pause and the
 * egg.
 */
using UnityEngine;

public class GambleState : BaseState
{
    public static GambleState Instance;

    /// <summary>
    /// Zero-size rects off screen never pass Rect.Contains, which is how a button stays switched
    /// off until OnGUI places it.
    /// </summary>
    Rect okRect = new Rect(-10, 0, 0, 0);
    Rect buyRect = new Rect(-10, 0, 0, 0);
    Rect refreshRect = new Rect(-10, 0, 0, 0);

    MainGame mainGame = MainGame.Instance;

    PlayerCharacter playerCharacter;

    GameObject GoEgg;
    ParticleSystem EggExplodeParticleSystem;
    /// <summary>
    /// buying runs from the paid tap until the egg bursts and blocks every button and Escape;
    /// bought then stays true until Enter clears it.
    /// </summary>
    bool buying = false;
    float buyingTimer = 0;

    bool bought = false;
    float boughtTextTime = 0.0f;
    float boughtFlipper = 0.0f;

    GameObject bgQuad;

    public GambleState()
    {
        Instance = this;
    }

    public override void Enter()
    {
        mainGame = MainGame.Instance;
        EggExplodeParticleSystem = mainGame.EggExplodeParticleSystem;

        playerCharacter = mainGame.playerCharacter;
        mainGame.cameraLerpFollow.SetPause(true);

        playerCharacter.InitShowcase(false, false);
        playerCharacter.DisableInput = true;

        buyingTimer = 0f;

        boughtTextTime = 0f;
        boughtFlipper = 0f;
        bought = false;

        GoEgg = mainGame.GoEgg;
        GoEgg.SetActive(true);


        ScoreSystem.HideScore();
        ScoreSystem.ShowRuby();

        speed = 3f;
        base.Enter();

        MainGame.Instance.mainLight.Init();

        bgQuad = MainGame.Instance.GoBGQuad;
        bgQuad.SetActive(true);
        float bgOpacity = 0.3f;
        // The alpha follows stateTime, so the backdrop fades in as the state's timer rises; Update
        // repeats this every frame.
        bgQuad.GetComponent<Renderer>().material.SetColor("_MainColor", new Color(bgOpacity, bgOpacity, bgOpacity, stateTime));

        MyGG.Unlock_A_Collector();
    }

    public override void Update()
    {
        Util.DisableInput = true;
        base.Update();

        float bgOpacity = 0.3f;
        bgQuad.GetComponent<Renderer>().material.SetColor("_MainColor", new Color(bgOpacity, bgOpacity, bgOpacity, stateTime));

        if (buying)
        {
            // buyingTimer holds the value returned by the gamble sound call made at purchase, so
            // the burst lands when it reaches zero.
            buyingTimer -= Time.deltaTime;
            if (buyingTimer <= 0)
            {
                EggExplodeParticleSystem.Play();
                GoEgg.SetActive(false);
                playerCharacter.UnlockRandom();
                playerCharacter.ShowCaseNewUnlock();
                buying = false;
                bought = true;
                GoEgg.GetComponent<EggShake>().EndShake();
                SoundManager.Instance.PlayGamble(false);

                MyGG.Unlock_A_Collector();
            }
        }

        if (bought == true)
        {
            // boughtTextTime grows the name band to full height in a third of a second.
            // boughtFlipper loops from 0 to 1 each second, and OnGUI swaps the band colours at
            // 0.5.
            boughtTextTime = Mathf.Clamp01(boughtTextTime + Time.deltaTime * 3);
            boughtFlipper += Time.deltaTime;
            if (boughtFlipper >= 1.0f)
            {
                boughtFlipper -= 1.0f;
            }
        }

        if (Util.MouseDown)
        {
            if (!buying)
            {
                if (okRect.Contains(Util.MousePostionInverse))
                {
                    SoundManager.Instance.PlayGUI();
                    StateMachine.SetState(MenuState.Instance);
                }
                // HasEnoughRuby is checked again here as well as in OnGUI. The cost is removed and
                // saved at the tap, before the egg bursts.
                if (buyRect.Contains(Util.MousePostionInverse) && HasEnoughRuby())
                {
                    SoundManager.Instance.PlayGUI();
                    buying = true;
                    buyingTimer = SoundManager.Instance.PlayGamble(true);
                    GoEgg.GetComponent<EggShake>().StartShake();

                    MainGame.Instance.scoreSystem.AddMoney(-CurrentRequiredRuby());
                    MainGame.Instance.scoreSystem.SaveSettings();
                }
                // This button is offered only after a purchase and while some character is still
                // locked; it requests this same state again from the state machine.
                if (refreshRect.Contains(Util.MousePostionInverse) && !MainGame.Instance.playerCharacter.UnlockedAll())
                {
                    SoundManager.Instance.PlayGUI();
                    StateMachine.SetState(GambleState.Instance);
                }
            }
        }
        else
        {
            // Escape leaves only when no purchase is in progress, matching the hidden back button.
            if (Input.GetKeyDown(KeyCode.Escape) && buying == false)
            {
                SoundManager.Instance.PlayGUI();
                StateMachine.SetState(MenuState.Instance);
            }
        }
    }

    public override void OnGUI()
    {
        if (!buying)
        {
            // The back button is hidden during the shake, so the screen cannot be left
            // mid-purchase.
            okRect = DrawBackButton(MainGame.Instance.textureBack, 1f);
        }
        else
        {
            okRect = new Rect(-10, 0, 0, 0);
        }

        if (!buying && !bought && HasEnoughRuby())
        {
            // The buy button flashes red and white for 0.3 s each while the player can afford a
            // roll.
            float flipper = Time.timeSinceLevelLoad % 0.6f;
            buyRect = DrawForwardButton(MainGame.Instance.textureGamble, flipper < 0.3f ? Color.red : Color.white, 1);
        }
        else
        {
            buyRect = new Rect(-10, 0, 0, 0);
        }


        if (!bought && !buying)
        {
            float width = Screen.width;
            float height = Screen.height;

            float backSize = Util.Scale(0.03f);
            float textSize = Util.Scale(0.1f);

            // Shows the ruby balance against the price, e.g. "12 / 10", only before a purchase
            // starts.
            int current = CurrentRuby();
            int required = CurrentRequiredRuby();
            string str = "" + current + " / " + required;

            DrawRubyWithText(str, textSize, true);
           
        }

        if (bought)
        {
            float width = Screen.width;
            float height = Screen.height;

            float bandHeight = Util.Scale(0.1f);
            float alpha = 1.0f;
            // Band is centred on 65% of screen height and scales with boughtTextTime, e.g. bandHeight
            // 100 at half progress gives a 50 px band.
            Rect bg = new Rect(0, height * 0.65f - bandHeight * boughtTextTime * 0.5f, width, bandHeight * boughtTextTime);
            // In the first half of each boughtFlipper second the band is light with a black name;
            // in the second half it is dark with a yellow name.
            if (boughtFlipper < 0.5f)
                GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
            else
                GUI.color = new Color(0f, 0f, 0f, 0.8f);

            


            DrawTexture(bg, MainGame.Instance.WhitePixel, alpha);

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            // The font size equals the band height, so the name grows with the band.
            GUI.skin.label.fontSize = (int)bg.height;
            if (boughtFlipper < 0.5f)
                DrawTextNormal(bg, "" + CharacterState.GetCharacterName(playerCharacter.CurrentIndex), Color.black, TextAnchor.MiddleCenter, alpha);
            else
                DrawTextNormal(bg, "" + CharacterState.GetCharacterName(playerCharacter.CurrentIndex), Color.yellow, TextAnchor.MiddleCenter, alpha);
        }

        if (bought && !MainGame.Instance.playerCharacter.UnlockedAll())
        {
            refreshRect = DrawLeftMiddleButton(MainGame.Instance.textureReset, 1f);
        }
        else
        {
            refreshRect = new Rect(-10, 0, 0, 0);
        }       
    }

    void DrawRubyWithText(string str, float sz, bool isCenter)
    {
        float width = Screen.width;
        float height = Screen.height;

        float gap = Util.Scale(0.015f);
        Texture2D rubyTexture = MainGame.Instance.scoreSystem.RubyIcon;

        GUI.skin.label.fontSize = (int)sz;
        float textWidth = GUI.skin.label.CalcSize(new GUIContent(str)).x;
        float totalWidth = textWidth + sz;
         
        // Offsets the pair so text plus icon sit roughly centred; a small gap is then
        // pushed between them.
        float left = (textWidth -sz)/2;
        
        GUI.color = Color.white;
        // Worked example: with textWidth 80 and sz 40, left is 20, so the icon spans width/2+20 to
        // +60 and the text -60 to +20. That makes a 120 px pair centred on the screen, and gap
        // then pushes each piece further from the other.
        Rect r = new Rect(width / 2 + left, height * 0.65f, sz, sz);
        Rect text = r;
        text.width = textWidth;
        text.x -= text.width;
        text.x -= gap;
        r.x += gap;

        GUI.DrawTexture(r, rubyTexture);
        DrawText(text, str, Color.red, TextAnchor.MiddleLeft, 1f);

    }

    public override void Exit()
    {
        // Undoes what Enter set up and stops the egg shake in case one is still running.
        playerCharacter.ResetShowcase();
        playerCharacter.DisableInput = false;
        bgQuad.SetActive(false);

        GoEgg.SetActive(false);
        mainGame.cameraLerpFollow.SetPause(false);
        mainGame.playerCharacter.ResetCharacter();
        GoEgg.GetComponent<EggShake>().EndShake();
    }
}
