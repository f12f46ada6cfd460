/*
 * Turns mouse or touch input into one move per release: a tap moves forward, and a drag moves
 * along its larger axis. Input is read only in the menu and game states; in any other state all
 * tracking is cleared. The single slot in moveQueues holds the latest release and is handed to
 * Player.Move when the current hop has finished.
 */
using UnityEngine;

public class PlayerInput
{
    Player player;

    Vector3 startMousePosition = Vector3.zero;
    Vector3 currentPosition = Vector3.zero;
    /// <summary>
    /// Trails the pointer's ground position by a fixed distance; the gap between them gives the
    /// drag direction.
    /// </summary>
    Vector3 followPosition = Vector3.zero;

    bool dragging;
    bool hasDirection;
    bool hasPressed;
    bool hasDelay;
    bool hasDown;

    public class MoveQueue
    {
        public Vector3 direction;
        public MoveQueue(Vector3 _direction)
        {
            direction = _direction;
        }
    }
    /// <summary>
    /// A single slot, so a new release replaces a move that has not been issued yet.
    /// </summary>
    MoveQueue[] moveQueues = new MoveQueue[1];
    
    //vector for snapping to up/down/left/right
    Vector3 CurrentVectorMovement = Vector3.zero;

    public PlayerInput(Player _player)
    {
        player = _player;
    }

    public void Update()
    {
        if (StateMachine.CurrentGameState == MenuState.Instance || StateMachine.CurrentGameState == GameState.Instance)
        {
            if (Util.MouseDown && Util.DisableInput == false)
            {
                followPosition = currentPosition = Util.MousePostionGround;
                startMousePosition = Util.MousePostion;
                dragging = false;
                hasDirection = false;
                hasPressed = true;
                hasDown = true;
            }

            if (hasDown)
            {
                if (Util.MouseHeld && Util.DisableInput == false)
                {
                    // The trailing distance is 0.05 before a drag is detected and 0.065 after.
                    float totalSpeed = dragging ? 0.065f : 0.05f;

                    // move towards mouse
                    currentPosition = Util.MousePostionGround;
                    Vector3 distance = currentPosition - followPosition;

                    // distance is far. nudge towards
                    if (distance.magnitude > totalSpeed)
                    {
                        hasDirection = true;
                        // Pulls the follower to within totalSpeed of the pointer, keeping the
                        // direction of the gap.
                        followPosition = currentPosition - distance.normalized * totalSpeed;
                    }

                    // mouseDelta detect. started dragging
                    Vector3 mouseDelta = Util.MousePostion - startMousePosition;
                    // Each time the screen movement passes the threshold, the anchor moves to the
                    // pointer. This lets a long drag change direction partway through.
                    if (mouseDelta.magnitude > Util.Scale(0.013f))
                    {
                        startMousePosition = Util.MousePostion;
                        if (hasDirection)
                        {
                            UpdateVectorMovement(distance);
                        }
                        dragging = true;
                    }

                    hasPressed = true;
                }
                else if (hasPressed)
                {
                    // hasPressed makes the release run only once.
                    hasDown = false;
                    hasPressed = false;

                    if (player.dead == false)
                    {
                        if (dragging)
                        {
                            // A drag that never set a direction leaves the last stored vector in
                            // place; normalizing turns it into one cell of movement.
                            moveQueues[0] = new MoveQueue(CurrentVectorMovement.normalized);
                        }
                        else
                        {
                            moveQueues[0] = new MoveQueue(new Vector3(0f, 0f, 1f));
                        }
                    }
                }
            }
        }
        else
        {
            moveQueues[0] = null;
            followPosition = currentPosition = Util.MousePostionGround;
            startMousePosition = Util.MousePostion;
            dragging = false;
            hasDirection = false;
            hasPressed = false;
            hasDown = false;
        }

        if (moveQueues[0] != null)
        {
            if (player.dead)
            {
                moveQueues[0] = null;
            }
            else
            {
                if (player.IsReadyFlag())
                {
                    player.Move(moveQueues[0].direction, hasDelay ? 0.2f : 0f);
                    moveQueues[0] = null;
                    hasDelay = false;
                }
                else
                {
                    // Marks that a move had to wait, so it is issued with a 0.2 delay once the
                    // player is ready.
                    hasDelay = true;
                }
            }
        }
    }
    
    //update the Up, Down, Left or Right movement direction (larger axis wins, ties go sideways)
    void UpdateVectorMovement(Vector3 directionVector)
    {
        CurrentVectorMovement = directionVector;
        // Example: (0.3, 0, 0.5) becomes (0, 0, 0.5). A tie such as (0.4, 0, −0.4) becomes (0.4,
        // 0, 0).
        if (Mathf.Abs(CurrentVectorMovement.x) < Mathf.Abs(CurrentVectorMovement.z)) // forward + backwards priority
        {
            CurrentVectorMovement.x = 0f;
        }
        else // side
        {
            CurrentVectorMovement.z = 0f;
        }

        // rotate player towards the drag direction
        if (dragging && player.dead == false)
        {
            MainGame.Instance.playerRotation.SetFacing(CurrentVectorMovement);
        }
    }
}
