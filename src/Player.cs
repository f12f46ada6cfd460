/*
 * Drives one hopping player on a grid of road rows: Start resets it, and Update runs once per
 * frame. Update first reads input through PlayerInput, which calls Move when the last hop has
 * finished. Move sets a new rounded targetPosition. UpdateScale squashes the body until
 * startMoving is set, and UpdateMove then eases currentPosition toward targetPosition along an
 * arch. When a hop lands, InteractCurrentItem checks the row for logs, pads and rubies, and may
 * call SetDead. After death, Update plays the animation for that kind of death and counts
 * deathTimer up to 1. SetGameObject must be called before Start, because Start writes to the
 * cached transform.
 */
using UnityEngine;

public class Player
{
    /// <summary>
    /// Added to Vector3.one in proportion to scaleAlpha, so a full squash gives a local scale of
    /// (1.2, 0.8, 1.2): wider and shorter.
    /// </summary>
    Vector3 touchScale = new Vector3(0.2f, -0.2f, 0.2f);
    
    public Vector3 LastSafePosition = Vector3.zero;

    GameObject gameObject;
    Transform transform;

    public Vector3 currentPosition;
    public Vector3 targetPosition;

    float scaleAlpha;

    PlayerInput playerInput;

    float currentYPos;

    WaterEffect waterEffect;

    /// <summary>
    /// The car the player is stuck to when killed against a windshield; a death animation follows
    /// it.
    /// </summary>
    CarInfo carSmashed;
    public bool dead;
    DEAD deadType;
    public float deathTimer;

    /// <summary>
    /// X distance from the player to that car at the moment it is found, so the body keeps the same
    /// place on the car while the car moves.
    /// </summary>
    float carSmashOffsetX;

    public bool StartedToMove = false;

    public void SetGameObject(GameObject _gameObject)
    {
        gameObject = _gameObject;
        transform = gameObject.transform;
    }

    public void Start()
    {
        playerInput = new PlayerInput(this);

        LastSafePosition = Vector3.zero;

        currentPosition = Vector3.zero;
        targetPosition = Vector3.zero;

        moveAlpha = 0f;
        moveFinish = true;
        startMoving = false;

        currentYPos = 0f;
        // The effect is created once and kept across restarts; it is played far off at x 10000 and
        // then killed, so Start always leaves it stopped.
        if (waterEffect == null)
        {
            waterEffect = new WaterEffect();
            waterEffect.Play(new Vector3(10000f, 0f, 0f));
        }
        waterEffect.Kill();

        currentItemInteraction = null;

        carSmashed = null;
        deathTimer = 0f;

        dead = false;

        // targetPosition is zero here, so the body snaps to the origin and starts small;
        // UpdateScale restores the scale on the next frame.
        transform.position = targetPosition;
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        StartedToMove = false;
    }

    public void Update()
    {
        // Input is read before the move update, so a move queued this frame starts animating in
        // the same frame.
        waterEffect.Update();
        playerInput.Update();

        // find colliding car (for car sliding)
        if (carSmashed == null && dead == false)
        {
            // The lookup only runs while alive and nothing is stored yet; after death a cleared
            // carSmashed is never looked up again.
            carSmashed = CarSpawners.Instance.GetCollidedCarInfoSmashed(targetPosition.z, gameObject, this);
            carSmashOffsetX = carSmashed != null ? transform.position.x - carSmashed.carGO.transform.position.x : 0f;
        }

        // move and scale update
        if (dead == false)
        {
            UpdateScale();
            UpdateMove();

            //Waterlog log check
            RoadInfo roadInfo = GenerateLevel.Instance.GetRoadInfo(transform.position.z);
            if (roadInfo != null)
            {
                if (roadInfo.roadType == ROADS.WATERLOG)
                {
                    float px = transform.position.x;
                    // On a log row, a player carried more than 4.5 units from centre gets a
                    // one-unit hop back toward x = 0, but only when no hop is running.
                    if (px < -4.5f || px > 4.5f)
                    {
                        if (IsReadyFlag())
                        {
                            if (px < 0f)
                            {
                                Move(new Vector3(1f, 0f, 0f), 0f);
                            }
                            if (px > 0f)
                            {
                                Move(new Vector3(-1f, 0f, 0f), 0f);
                            }
                        }
                    }
                }
            }
        }
        else if (deadType == DEAD.LOG)
        {
            UpdateScale();
            UpdateMove();
        }
        // slowly fall in water
        else if (deadType == DEAD.WATER)
        {
            // Sinks at 6 units per second with no floor, for as long as the death state lasts.
            transform.position += Vector3.down * Time.deltaTime * 6f;
        }
        // squash the player against the windshield
        else if (deadType == DEAD.WINDOW)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1.9f, 1.3f, 0.16f), Time.deltaTime * 17f);

            if (carSmashed != null)
            {
                Vector3 carPoition = carSmashed.carGO.transform.position;
                Vector3 playerPosition = transform.position;
                playerPosition.x = carPoition.x + carSmashOffsetX;

                // Pins the body to the face of the car's collider on the player's side, 0.035
                // outside it, so it looks pressed flat against the glass.
                if (carPoition.z > playerPosition.z)
                {
                    float boundsZ = carSmashed.carGO.GetComponent<Collider>().bounds.min.z - 0.035f;
                    playerPosition.z = Mathf.Lerp(playerPosition.z, boundsZ, Time.deltaTime * 17f);
                }
                else
                {
                    float boundsZ = carSmashed.carGO.GetComponent<Collider>().bounds.max.z + 0.035f;
                    playerPosition.z = Mathf.Lerp(playerPosition.z, boundsZ, Time.deltaTime * 17f);
                }
                playerPosition.y = Mathf.Lerp(playerPosition.y, 0f, Time.deltaTime * 4f);

                // hit another car but not visible car!
                if (Mathf.Abs(transform.position.x - (carPoition.x + carSmashOffsetX)) > 10f)
                {
                    carSmashed = null;
                }
                else
                {
                    transform.position = playerPosition;
                }
            }
        }
        // flatten and slide to the target position
        else if (deadType == DEAD.SMASH)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1.8f, 0.07f, 1.8f), Time.deltaTime * 12f);

            Vector3 t = targetPosition;
            t.y = GenerateLevel.Instance.PlayerGetYPosOffset(targetPosition);
            // Slides to the target cell at ground height, so a death in mid-hop still ends flat on
            // the tile.
            transform.localPosition = Vector3.Lerp(transform.localPosition, t, Time.deltaTime * 15f);
        }

        if (dead)
        {
            deathTimer += Time.deltaTime;
            // Clamped, so deathTimer stays in 0..1 and can be read as the fraction of the first
            // second since death.
            if (deathTimer >= 1f)
            {
                deathTimer = 1f;
            }
        }
    }

    public void SetDead(DEAD _deadType)
    {
        // Only the first death counts; later calls are ignored, so deadType and the sound never
        // change after death.
        if (!dead)
        {
            SoundManager.Instance.PlayOnDead(_deadType);

            StartedToMove = false;
            StateMachine.SetState(DeadState.Instance);

            dead = true;
            deadType = _deadType;
            deathTimer = 0f;

            // In the tutorial level, dying beyond z = 15 turns the tutorial setting off.
            if (GenerateLevel.Instance.IsTutorialLevel && MainGame.GetPlayerZ() > 15f)
                SettingState.Instance.SetTutorial(false);
        }
    }

    //animate touch
    void UpdateScale()
    {
        float animationSpeed = 12f;
        float restSpeed = -8f;
        // Growing happens while the pointer is held between hops, or while a hop is waiting to
        // start. Otherwise the squash relaxes at 8 per second.
        bool isHolding = moveFinish && Util.MouseHeld && dead == false && Util.DisableInput == false;
        bool isAnimating = moveFinish == false && startMoving == false;
        float speed = (isHolding || isAnimating) ? animationSpeed : restSpeed;

        scaleAlpha = Mathf.Clamp01(scaleAlpha + speed * Time.deltaTime);

        // From 0 at 12 per second, alpha passes 0.8 after about 0.067 s, and only then does
        // UpdateMove begin advancing the hop.
        if (scaleAlpha > 0.8f)
        {
            startMoving = true;
        }

        transform.localScale = Vector3.one + touchScale * scaleAlpha;
    }

    //animate moving
    float moveAlpha;
    bool moveFinish;
    bool startMoving;
    void UpdateMove()
    {
        if (moveFinish == false)
        {
            if (startMoving)
            {
                // At 8.5 per second a hop takes about 0.12 s once it has started.
                moveAlpha += Time.deltaTime * 8.5f;
            }

            if (moveAlpha >= 1f)
            {
                // Rounding snaps x and z to the grid, so log drift or easing leaves no fractional
                // cell.
                Util.RoundXZ(ref LastSafePosition);
                Util.RoundXZ(ref targetPosition);

                moveAlpha = 0f;
                moveFinish = true;
                startMoving = false;

                // inform player is done moving
                currentPosition = targetPosition;
                // Must run after currentPosition is set, because it looks up the row and item at
                // that cell. It may kill the player, which is why the safe position is saved only
                // if still alive.
                InteractCurrentItem();

                if (dead == false)
                {
                    LastSafePosition = currentPosition;
                    SoundManager.Instance.PlayOnLand();
                }
            }
        }

        //transform target position
        Vector3 nV = Vector3.Lerp(currentPosition, targetPosition, moveAlpha);

        // stay on waterlogs
        if (currentItemInteraction != null && currentItemInteraction.sticky && moveAlpha == 0f)
        {
            Bounds pbounds = gameObject.GetComponent<Collider>().bounds;
            Bounds lbounds = currentItemInteraction.gameObject.GetComponent<Collider>().bounds;

            float movementAdjustment = 0f;
            // If the player's collider overhangs an end of the log, the adjustment is the gap back
            // inside. For example, player min x -2.6 against log min x -2.5 gives +0.1. If both
            // ends overhang, the right-end value wins.
            if (pbounds.min.x < lbounds.min.x)
            {
                movementAdjustment = lbounds.min.x - pbounds.min.x;
            }
            if(pbounds.max.x > lbounds.max.x)
            {
                movementAdjustment = lbounds.max.x - pbounds.max.x;
            }

            targetPosition.x += currentItemInteraction.deltaX;
            currentPosition.x += currentItemInteraction.deltaX;

            if(movementAdjustment != 0f)
            {
                // Each frame only a fraction, 10 times the frame time, of the gap is applied, so
                // the correction is eased rather than a snap.
                targetPosition.x = Mathf.Lerp(targetPosition.x, targetPosition.x + movementAdjustment, Time.deltaTime * 10f);
                currentPosition.x = Mathf.Lerp(currentPosition.x, currentPosition.x + movementAdjustment, Time.deltaTime * 10f);
            }
        }
        
        //apply arch movement and jump
        currentYPos = Mathf.Lerp(currentYPos, GenerateLevel.Instance.PlayerGetYPosOffset(targetPosition), Time.deltaTime * 15f);
        nV.y = currentYPos + Arch();
        

        //set positions
        transform.position = nV;
    }

    void SetLastSafePosition(Vector3 _nV)
    {
        // Records the position only on grass or water pad rows, with z rounded to find the row;
        // other rows leave it unchanged.
        RoadInfo roadInfo = GenerateLevel.Instance.GetRoadInfo(Mathf.RoundToInt(_nV.z));
        if (roadInfo == null)
        {
            return;
        }

        if (roadInfo.roadType == ROADS.GRASS)
        {
            LastSafePosition = _nV;
        }
        if (roadInfo.roadType == ROADS.WATERPAD)
        {
            LastSafePosition = _nV;
        }
    }

    public void Move(Vector3 _moveDirection, float _delay)
    {
        StartedToMove = true;

        // The hop state is reset before the move is checked, so a blocked move still plays a hop
        // in place with targetPosition unchanged.
        moveAlpha = 0f;
        moveFinish = false;
        startMoving = false;

        bool tutorialMode = SettingState.Instance.TutorialEnabled();
        if (GenerateLevel.Instance.IsValidMove(targetPosition + _moveDirection))
        {
            MainGame.Instance.helperPopup.HideTap();

            targetPosition += _moveDirection;

            if (tutorialMode == false)
            {
                MainGame.Instance.helperPopup.HideSwipe();
            }
            else
            {
                int z = Mathf.RoundToInt(targetPosition.z);
                int x = Mathf.RoundToInt(targetPosition.x);
                // Tutorial rows 6, 11 and 16: while x is not yet far enough to the side, a swipe
                // hint points the way. Once it is, the hint switches to tap.
                if (z == 6)
                {
                    if (x > -2)
                    {
                        MainGame.Instance.helperPopup.ShowSwipe(false);
                    }
                    else
                    {
                        MainGame.Instance.helperPopup.HideSwipe();
                        MainGame.Instance.helperPopup.ShowTap();
                    }
                }
                else if (z == 11)
                {
                    if (x < 1)
                    {
                        MainGame.Instance.helperPopup.ShowSwipe(true);
                    }
                    else
                    {
                        MainGame.Instance.helperPopup.HideSwipe();
                        MainGame.Instance.helperPopup.ShowTap();
                    }
                }
                else if (z == 16)
                {
                    if (x > -1)
                    {
                        MainGame.Instance.helperPopup.ShowSwipe(false);
                    }
                    else
                    {
                        MainGame.Instance.helperPopup.HideSwipe();
                        MainGame.Instance.helperPopup.ShowTap();
                    }
                }
                else
                {
                    MainGame.Instance.helperPopup.HideSwipe();
                }
            }
        }
        else
        {
            RoadInfo roadInfo = GenerateLevel.Instance.GetRoadInfo(targetPosition.z + _moveDirection.z);
            if (roadInfo != null)
            {
                // A forward move blocked on grass shows a swipe hint: right if the cell to the
                // right is free, left otherwise. In the tutorial this happens only on rows up to 5
                // or from 18 up.
                if (roadInfo.roadType == ROADS.GRASS)
                {
                    if (tutorialMode == false)
                    {
                        if (_moveDirection.z > 0) // forward
                        {
                            if (GenerateLevel.Instance.IsValidMove(targetPosition + new Vector3(1f, 0f, 0f)))
                            {
                                MainGame.Instance.helperPopup.ShowSwipe(true);
                            }
                            else
                            {
                                MainGame.Instance.helperPopup.ShowSwipe(false);
                            }
                        }
                    }
                    else
                    {
                        int z = Mathf.RoundToInt(targetPosition.z);
                        int x = Mathf.RoundToInt(targetPosition.x);
                        if (z <= 5 || z >= 18)
                        {
                            if (_moveDirection.z > 0) // forward
                            {
                                // On early tutorial rows the hint points toward the centre: right
                                // when x is negative, left otherwise.
                                if(z <= 5)
                                {
                                    if(x < 0)
                                    {
                                        MainGame.Instance.helperPopup.ShowSwipe(true);
                                    }else
                                    {
                                        MainGame.Instance.helperPopup.ShowSwipe(false);
                                    }
                                }
                                else if (GenerateLevel.Instance.IsValidMove(targetPosition + new Vector3(1f, 0f, 0f)))
                                {
                                    MainGame.Instance.helperPopup.ShowSwipe(true);
                                }
                                else
                                {
                                    MainGame.Instance.helperPopup.ShowSwipe(false);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Rounded after every call, valid or not, and the facing turns toward the requested
        // direction even if the move was blocked.
        Util.RoundXZ(ref targetPosition);
        MainGame.Instance.playerRotation.SetFacing(_moveDirection);
    }

    void TryUpdateTutorial()
    {
    }

    float Arch()
    {
        float itemArch = currentItemInteraction != null ? currentItemInteraction.archDip : 0f;
        // sin(moveAlpha·π)·0.5 is 0 at both ends of a hop and peaks at 0.5 halfway. The dip of the
        // item being ridden is added on top.
        float wave = Mathf.Sin(moveAlpha * Mathf.PI) * 0.5f;
        float arch = wave + itemArch;

        return arch;
    }

    /// <summary>
    /// True between hops. PlayerInput waits on this before issuing a move, and the log edge check
    /// in Update does the same.
    /// </summary>
    public bool IsReadyFlag()
    {
        return moveFinish;
    }

    ItemInteraction currentItemInteraction = null;
    void SetCurrentItemInteraction(ItemInteraction newItemInteraction)
    {
        // The previous item's animation is stopped before it is replaced, including when it is
        // replaced with null.
        if (currentItemInteraction != null)
        {
            currentItemInteraction.Stop();
        }

        currentItemInteraction = newItemInteraction;
    }
    void InteractCurrentItem()
    {
        // Cleared on every landing, so a ride lasts only until the next hop ends.
        SetCurrentItemInteraction(null);

        RoadInfo roadInfo = GenerateLevel.Instance.GetRoadInfo(currentPosition.z);
        if (roadInfo != null)
        {
            if (roadInfo.roadType == ROADS.TRAFFIC)
            {
            }
            else if (roadInfo.roadType == ROADS.WATERLOG)
            {
                // On a log row the player survives only if it overlaps a spawned log. That log's
                // ItemInteraction then carries it.
                CarInfo carInfo = CarSpawners.Instance.GetCollidedCarInfo(gameObject);

                SetCurrentItemInteraction(carInfo != null ? carInfo.carGO.GetComponent<ItemInteraction>() : null);
                if (currentItemInteraction != null)
                {
                    currentItemInteraction.StartAnimation();
                }
                else
                {
                    SetDead(DEAD.WATER);
                    waterEffect.Play(transform.position);
                }
            }
            else if (roadInfo.roadType == ROADS.WATERPAD)
            {
                ItemInfo itemInfo = GenerateLevel.Instance.GetItemInfo(currentPosition);
                // On a pad row only PAD or PAD2 items hold the player; anything else, or no item,
                // means drowning with a splash at the landing point.
                if (itemInfo != null && (itemInfo.itemType == ITEMS.PAD || itemInfo.itemType == ITEMS.PAD2))
                {
                    SetCurrentItemInteraction(itemInfo.itemGO.GetComponent<ItemInteraction>().StartAnimation());
                }
                else
                {
                    SetDead(DEAD.WATER);
                    waterEffect.Play(transform.position);
                }
            }

            // Rubies are checked on every row type, even after drowning, and are removed through
            // the row that owns them.
            ItemInfo itemRuby = GenerateLevel.Instance.GetItemInfoRuby(currentPosition);
            if (itemRuby != null)
            {
                SoundManager.Instance.PlayCollectRuby();

                roadInfo.ConsumeRuby(itemRuby);
            }
        }
    }
}
