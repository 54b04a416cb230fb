/*
 * Hand node whose four door objects block the hole sides: an active door counts as closed. After a
 * grab on an activated tile, only the grabbed and exit sides stay open. Let-go, arm return and
 * reset open all four doors. The arm returns only when ArmWasExtended is set, and grab points with
 * no configured transform use fixed offsets from the tile position.
 */
using UnityEngine;

using Assets.Scripts.Enumerators;
using Assets.Scripts.GameStateScripts;

public class TileBehaviourHandBreaker : TileBehaviourHandNode
{
    [SerializeField]
    private GameObject _doorsUp;
    [SerializeField]
    private GameObject _doorsRight;
    [SerializeField]
    private GameObject _doorsDown;
    [SerializeField]
    private GameObject _doorsLeft;

    /// <summary>
    /// Ordered Up, Right, Down, Left and indexed by Direction.DirectionIndex in SetDoorOpenState.
    /// Filled in Awake, so door methods need Awake to have run.
    /// </summary>
    private GameObject[] _holeDoors;

    /// <summary>
    /// A fixed time divided by the hand speed; a speed of 2 gives 0.8 / 2 = 0.4.
    /// </summary>
    public override float InternalHandReturningDelay
    {
        get
        {
            var handSpeed = AnimationsManager.Instance.RobotHandMoveAnimationSpeed;

            var handReturningTimeFixed = 0.8f;

            return handReturningTimeFixed / handSpeed;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _holeDoors = new[] { _doorsUp, _doorsRight, _doorsDown, _doorsLeft };

        OpenAllDoors();
    }

    /// <summary>
    /// Raises AnimationFinished, then returns the TileBehaviourBase result, which is null because
    /// TileBehaviourHandNode does not override OnArmExtend.
    /// </summary>
    protected override Coroutine OnArmExtend()
    {
        CallAnimationFinishedEvent();
        return base.OnArmExtend();
    }

    /// <summary>
    /// Clears ArmWasExtended before moving the hand, so a second return request without a new
    /// extension returns null.
    /// </summary>
    protected override Coroutine OnArmReturn()
    {
        if (ArmWasExtended)
        {
            ArmWasExtended = false;
            return RoboticHand.HandMovementCoroutine(TileActionAnimationType.ArmReturn, this, ArmReturned, GetGrabPosition(ExitDirection));
        }
        else
        {
            return null;
        }
    }

    protected override Coroutine OnGrab()
    {
        CallAnimationFinishedEvent();
        return base.OnGrab();
    }

    protected override Coroutine OnLetGo()
    {
        OpenAllDoors();
        CallAnimationFinishedEvent();
        return base.OnLetGo();
    }

    protected override Coroutine OnMove()
    {
        return StartCoroutine(MovementAnimationCoroutine(CurrentPosition, TargetPosition, transform, AnimationsManager.Instance.TilesMoveAnimationSpeed, MovingLoopAudioClip));
    }

    /// <summary>
    /// The base call stores ExitDirection first, and CloseUnusedDoors needs that value.
    /// </summary>
    protected override void OnTilePostGrabbed(TileBehaviourBase tileBehaviour, Direction direction)
    {
        base.OnTilePostGrabbed(tileBehaviour, direction);
        
        CloseUnusedDoors(GrabbedDirection, ExitDirection);
    }

    protected override void ArmReturned()
    {
        OpenAllDoors();
        base.ArmReturned();
    }

    private void OpenAllDoors()
    {
        for (var i = 0; i < _holeDoors.Length; i++)
        {
            _holeDoors[i].SetActive(false);
        }
    }

    private void CloseAllDoors()
    {
        for (var i = 0; i < _holeDoors.Length; i++)
        {
            _holeDoors[i].SetActive(true);
        }
    }

    /// <summary>
    /// On a tile that is not activated, every door stays open. Otherwise all four close and then
    /// the grabbed side and the exit side reopen; the two may be the same side.
    /// </summary>
    private void CloseUnusedDoors(Direction grabbedDirection, Direction exitDirection)
    {
        if (!ConnectedTile.IsActivated)
        {
            OpenAllDoors();

            return;
        }

        CloseAllDoors();

        SetDoorOpenState(grabbedDirection, true);
        SetDoorOpenState(exitDirection, true);
    }

    /// <summary>
    /// Open means the door object is inactive, so the flag is inverted.
    /// </summary>
    private void SetDoorOpenState(Direction direction, bool open)
    {
        _holeDoors[direction.DirectionIndex].SetActive(!open);
    }

    /// <summary>
    /// When the base result equals CurrentPosition (no transform for that side, or one at the
    /// tile's origin), a fixed offset is added per direction. For example, Right gives x + 0.27 and
    /// y + 0.11.
    /// </summary>
    protected override Vector3 GetGrabPosition(Direction grabDirection)
    {
        var position = base.GetGrabPosition(grabDirection);

        if ((Vector3) CurrentPosition == position)
        {
            var bugFixedHandPosition = (Vector3) CurrentPosition;
            if (grabDirection == Direction.Right)
            {
                bugFixedHandPosition.x += 0.27f;
                bugFixedHandPosition.y += 0.11f;
            }
            else if (grabDirection == Direction.Left)
            {
                bugFixedHandPosition.x += -0.27f;
                bugFixedHandPosition.y += 0.11f;
            }
            else if (grabDirection == Direction.Up)
            {
                bugFixedHandPosition.y += 0.31f;
            }
            else if (grabDirection == Direction.Down)
            {
                bugFixedHandPosition.y += -0.085f;
            }

            return bugFixedHandPosition;
        }
        else
        {
            return position;
        }
    }

    /// <summary>
    /// Every grab direction hides the hand.
    /// </summary>
    protected override bool GetGrabDirectionHideHand(Direction grabDirection)
    {
        return true;
    }

    protected override void OnTileReset()
    {
        OpenAllDoors();
        base.OnTileReset();
    }
}
