/*
 * Tile that owns a robotic hand and an arm line, created lazily on the first RoboticHand access.
 * After a grab, the exit direction is stored, and arm-return animations move the hand to the grab
 * point on that side, then hide it and report completion. The arm's anchor object follows that
 * grab point through UpdateArmAnchorPosition, and a tile reset reparents and recentres both hand
 * and anchor.
 */
using UnityEngine;
using Assets.Scripts.Enumerators;
using Assets.Scripts.GameStateScripts;

public class TileBehaviourHandNode : TileBehaviourBase
{
    [SerializeField]
    private RobotHandBehaviour _armHandPrefab;

    [SerializeField]
    private ArmLineRenderer _armLinePrefab;

    private RobotHandBehaviour _newHandBehaviour;
    private Transform _newHandLocalAnchor;

    [HideInInspector]
    public Direction ExitDirection;

    /// <summary>
    /// Read and cleared by TileBehaviourHandBreaker.OnArmReturn; nothing shown here sets it.
    /// </summary>
    public bool ArmWasExtended;

    public RobotHandBehaviour RoboticHand
    {
        // Creates the hand on first access; later reads reuse the same instance.
        get { return _newHandBehaviour ?? (_newHandBehaviour = CreateNewHand()); }
    }

    protected RobotBehaviour Robot
    {
        get { return SingletonPerSceneMonoBehaviour<WorldPresentationManager>.Instance.Robot; }
    }

    /// <summary>
    /// The base value is always 0 / handSpeed, which is 0 for a positive speed;
    /// TileBehaviourHandBreaker overrides it.
    /// </summary>
    public virtual float InternalHandReturningDelay
    {
        get
        {
            var handSpeed = AnimationsManager.Instance.RobotHandMoveAnimationSpeed;

            var handReturningTime = 0f;

            return handReturningTime / handSpeed;
        }
    }

    protected override void OnTilePostGrabbed(TileBehaviourBase tileBehaviour, Direction direction)
    {
        // The base hook is not called; this hook only records the side used for later grab-point
        // lookups.
        ExitDirection = direction;
    }

    protected override Coroutine OnArmReturn()
    {
        // ArmReturned runs as the callback when the hand reaches the grab point on the exit side.
        return RoboticHand.HandMovementCoroutine(TileActionAnimationType.ArmReturn, this, ArmReturned, GetGrabPosition(ExitDirection));
    }

    protected override Coroutine OnGrab()
    {
        CallAnimationFinishedEvent();
        return base.OnGrab();
    }

    protected override Coroutine OnLetGo()
    {
        CallAnimationFinishedEvent();
        return base.OnLetGo();
    }

    protected override Coroutine OnMove()
    {
        return StartCoroutine(MovementAnimationCoroutine(CurrentPosition, TargetPosition, transform, AnimationsManager.Instance.TilesMoveAnimationSpeed, MovingLoopAudioClip));
    }

    protected virtual void ArmReturned()
    {
        RoboticHand.HideHand();

        CallAnimationFinishedEvent();
    }

    /// <summary>
    /// Parenting with worldPositionStays false keeps the prefab's local pose under the tile. The
    /// anchor takes the grab point on the exit side with the hand renderer's z, and the arm line
    /// joins the hand renderer to that anchor. The anchor is always created together with the hand,
    /// so it exists whenever _newHandBehaviour does.
    /// </summary>
    private RobotHandBehaviour CreateNewHand()
    {
        var newHandBehaviour = Instantiate(_armHandPrefab);
        newHandBehaviour.transform.SetParent(transform, false);

        _newHandLocalAnchor = new GameObject("Robotic arm anchor").transform;
        _newHandLocalAnchor.SetParent(transform);
        var anchorPosition = GetGrabPosition(ExitDirection);
        anchorPosition.z = newHandBehaviour.HandRendererTransform.position.z;
        _newHandLocalAnchor.position = anchorPosition;
        
        var armLine = Instantiate(_armLinePrefab);
        armLine.transform.SetParent(transform);
        armLine.MyPoint1 = newHandBehaviour.HandRendererTransform;
        armLine.MyPoint2 = _newHandLocalAnchor;

        return newHandBehaviour;
    }

    /// <summary>
    /// Returns the tile position while no hand exists. Otherwise it moves the anchor to the current
    /// grab point, keeps the anchor's z, and returns that point.
    /// </summary>
    public Vector3 UpdateArmAnchorPosition()
    {
        var newPosition = transform.position;
        if (_newHandLocalAnchor != null)
        {
            newPosition = GetGrabPosition(ExitDirection);
            newPosition.z = _newHandLocalAnchor.position.z;
            _newHandLocalAnchor.position = newPosition;
        }

        return newPosition;
    }

    protected override void OnTileReset()
    {
        // _newHandLocalAnchor is set together with _newHandBehaviour in CreateNewHand, so it is
        // not null inside this branch.
        if (_newHandBehaviour != null)
        {
            _newHandBehaviour.SetParentTileBehaviour(this);
            _newHandBehaviour.HideHand();
            _newHandBehaviour.transform.localPosition = new Vector3(0,0,0);
            _newHandLocalAnchor.localPosition = new Vector3(0,0,0);
        }

        base.OnTileReset();
    }
}
