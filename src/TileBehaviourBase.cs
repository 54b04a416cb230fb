/*
 * Unity view of one model Tile. Initialize links it to the Tile and subscribes to the Tile's grab,
 * click, not-grabbable and reset events, and those handlers hand the matching behaviour to virtual
 * hooks. StartAnimation maps each action type to a virtual handler that may return a coroutine.
 * Every handler reports completion through AnimationFinished. The default move slides the
 * transform from its current position to the Tile's grid coordinates, plays looping audio and
 * particles, and plays a collision sound when it ends. Grab-point lookups per direction and
 * texture swaps for wall tiles complete the shared behaviour for subclasses.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.DataStructure;
using Assets.Scripts.Enumerators;
using Assets.Scripts.Extensions;
using Assets.Scripts.GameStateScripts;
using Assets.Scripts.Models;
using UnityEngine;

public class TileBehaviourBase : MonoBehaviour
{
    /// <summary>
    /// Filled from the children in Awake when left empty. SetTexture(Sprite) casts it to
    /// SpriteRenderer, so a wall tile needs a SpriteRenderer here.
    /// </summary>
    [SerializeField]
    protected Renderer _renderer;
    public SpriteRenderer OutlineRenderer;

    [Header("--Audio clips--")]
    [SerializeField]
    protected AudioClip[] GrabAudioClip;
    [SerializeField]
    protected AudioClip[] LetGoClip;
    [SerializeField]
    protected AudioClip[] MovingLoopAudioClip;
    [SerializeField]
    protected AudioClip[] ArmReturnWithBoxAudioClips;

    [Header("--Hand grab positions--")]
    [SerializeField]
    protected Transform[] GrabPositionTransformsNESW;
    [SerializeField]
    protected bool[] GrabPositionHideHandNESW;

    [Header("--Collision events data--")]
    [SerializeField]
    protected AudioClip[] DefaultCollisionAudio;

    /// <summary>
    /// GetCollisionEventDataForType returns the first entry whose type matches. A hit type with no
    /// entry plays DefaultCollisionAudio instead.
    /// </summary>
    [SerializeField]
    protected CollisionEventData[] CollisionDataByType;

    /// <summary>
    /// Scales the move speed in MovementAnimationCoroutine. The tiles that follow a block leader
    /// use the leader's value instead of their own.
    /// </summary>
    [Range(0, 2)]
    [SerializeField]
    protected float AnimationSpeedMultiplier = 1.0f;


    /// <summary>
    /// Set true when a movement coroutine starts. OnTileReset clears it so the movement loop exits
    /// on its next check.
    /// </summary>
    protected bool _canAnimate;
    [HideInInspector]
    public Tile ConnectedTile;

    [SerializeField]
    private GameObject[] _particleSystem;

    private World _world;

    /// <summary>
    /// Raised through CallAnimationFinishedEvent with this behaviour as the argument, so
    /// subscribers can tell which tile finished.
    /// </summary>
    public event Action<TileBehaviourBase> AnimationFinished;

    protected AudioManager AudioManager
    {
        get { return SingletonMonoBehaviour<AudioManager>.Instance; }
    }

    /// <summary>
    /// The view's position as it is now, while TargetPosition is the model's grid cell. The two
    /// differ only while a move is pending or running.
    /// </summary>
    public IntegralVector2 CurrentPosition
    {
        get { return transform.position; }
    }

    protected IntegralVector2 TargetPosition
    {
        get { return new IntegralVector2(ConnectedTile.X, ConnectedTile.Y); }
    }

    public Direction GrabbedDirection
    {
        get { return ConnectedTile.GrabbedDirection; }
    }

    public Vector3 GrabPosition
    {
        get { return GetGrabPosition(GrabbedDirection); }
    }

    public Transform GrabTransform
    {
        get { return GetGrabTransform(GrabbedDirection); }
    }

    public bool GrabDirectionHideHand
    {
        get { return GetGrabDirectionHideHand(GrabbedDirection); }
    }

    /// <summary>
    /// Read and written through the model Tile. OnMoveFinished uses it for the hit sound and then
    /// clears it.
    /// </summary>
    public Tile CollisionTile
    {
        get { return ConnectedTile.CollisionTile; }
        set { ConnectedTile.CollisionTile = value; }
    }

    /// <summary>
    /// Robot animation state chosen in OnMove; subclasses override it to show a different pose
    /// while this tile is pulled.
    /// </summary>
    protected virtual RobotAnimState RobotPullingAnimationState
    {
        get { return RobotAnimState.Pulling; }
    }

    #region Initialization

    protected virtual void Awake()
    {
        if (_renderer == null)
        {
            _renderer = GetComponentInChildren<Renderer>();
        }
    }

    /// <summary>
    /// Unsubscribing stops the model Tile's events from invoking handlers on a destroyed behaviour.
    /// </summary>
    private void OnDestroy()
    {
        UnregisterEvents();
    }

    /// <summary>
    /// ConnectedTile must be set before RegisterEvents, which dereferences it. PostInitialize runs
    /// last so overrides see a complete setup. Only wall tiles get a sprite and a name built from
    /// their type and the sprite name.
    /// </summary>
    public void Initialize(Tile tile, World world)
    {
        ConnectedTile = tile;
        RegisterEvents();

        _world = world;

        if (tile.Type == TileType.Wall)
        {
            var wallTexture = SpritesProvider.GetSpriteForWall(tile, world);
            name = string.Format("{0} - {1}", ConnectedTile.Type, wallTexture.name);
            SetTexture(wallTexture);
        }

        PostInitialize();
    }

    /// <summary>
    /// Each call adds another subscription to every event, so calls must be paired with
    /// UnregisterEvents to avoid duplicate handler runs.
    /// </summary>
    public void RegisterEvents()
    {
        ConnectedTile.TileGrabbed += OnTileGrabbedInternal;
        ConnectedTile.TilePostGrabbed += OnTilePostGrabbedInternal;
        ConnectedTile.TileClicked += OnTileClickedInternal;
        ConnectedTile.TileNotGrabbable += OnTileNotGrabbableInternal;
        ConnectedTile.TileReset += OnTileReset;
    }

    /// <summary>
    /// The null check lets OnDestroy run on behaviours that were never initialized.
    /// </summary>
    public void UnregisterEvents()
    {
        if (ConnectedTile != null)
        {
            ConnectedTile.TileGrabbed -= OnTileGrabbedInternal;
            ConnectedTile.TilePostGrabbed -= OnTilePostGrabbedInternal;
            ConnectedTile.TileClicked -= OnTileClickedInternal;
            ConnectedTile.TileNotGrabbable -= OnTileNotGrabbableInternal;
            ConnectedTile.TileReset -= OnTileReset;
        }
    }

    /// <summary>
    /// Called at end of Initialize()
    /// </summary>
    protected virtual void PostInitialize() {}

    #endregion  // Initialization


    #region User input event handlers

    /// <summary>
    /// Each internal handler looks up the behaviour of the Tile passed by the event through
    /// GameData, so overrides work with behaviours rather than model tiles.
    /// </summary>
    private void OnTileGrabbedInternal(Tile tile, Direction direction)
    {
        var tileBehaviour = GameData.GetTileBehaviour(tile);
        OnTileGrabbed(tileBehaviour);
    }

    protected virtual void OnTileGrabbed(TileBehaviourBase tileBehaviour) { }


    private void OnTilePostGrabbedInternal(Tile tile, Direction direction)
    {
        var tileBehaviour = GameData.GetTileBehaviour(tile);
        OnTilePostGrabbed(tileBehaviour, direction);
    }

    protected virtual void OnTilePostGrabbed(TileBehaviourBase tileBehaviour, Direction direction) { }


    private void OnTileClickedInternal(Tile tile)
    {
        var tileBehaviour = GameData.GetTileBehaviour(tile);
        OnTileClicked(tileBehaviour);
    }

    protected virtual void OnTileClicked(TileBehaviourBase tileBehaviour) { }


    private void OnTileNotGrabbableInternal(Tile tile, Direction direction)
    {
        var tileBehaviour = GameData.GetTileBehaviour(tile);
        OnTileNotGrabbable(tileBehaviour, direction);
    }

    protected virtual void OnTileNotGrabbable(TileBehaviourBase tileBehaviour, Direction direction) { }

    #endregion  // User input event handlers


    #region Animations
    /// <summary>
    /// Dispatches to the virtual handler for the action. A null result means the handler finished
    /// at once or the type is not handled; callers waiting on completion should rely on
    /// AnimationFinished.
    /// </summary>
    public Coroutine StartAnimation(TileActionAnimationType animationType)
    {
        switch (animationType)
        {
            case TileActionAnimationType.ArmExtend:
                return OnArmExtend();
            case TileActionAnimationType.ArmReturn:
                return OnArmReturn();
            case TileActionAnimationType.Grabbed:
                return OnGrab();
            case TileActionAnimationType.LetGo:
                return OnLetGo();
            case TileActionAnimationType.Move:
                return OnMove();
            default:
                return null;
        }
    }

    protected virtual Coroutine OnArmExtend()
    {
        return null;
    }

    protected virtual Coroutine OnArmReturn()
    {
        return null;
    }

    /// <summary>
    /// Finishes at once: it plays the sound, raises AnimationFinished and returns no coroutine.
    /// </summary>
    protected virtual Coroutine OnGrab()
    {
        PlaySound(GrabAudioClip);
        CallAnimationFinishedEvent();
        return null;
    }

    protected virtual Coroutine OnLetGo()
    {
        PlaySound(LetGoClip);
        CallAnimationFinishedEvent();
        return null;
    }

    /// <summary>
    /// Switches the robot animation first, then slides from CurrentPosition to the Tile's
    /// coordinates at the AnimationsManager tile speed.
    /// </summary>
    protected virtual Coroutine OnMove()
    {
        SingletonPerSceneMonoBehaviour<AnimationsManager>.Instance.SwitchRobotAnimationState(RobotPullingAnimationState);

        return StartCoroutine(MovementAnimationCoroutine(CurrentPosition, TargetPosition, transform, 
            SingletonPerSceneMonoBehaviour<AnimationsManager>.Instance.TilesMoveAnimationSpeed, MovingLoopAudioClip));
    }

    /// <summary>
    /// Clearing CollisionTile after the hit sound stops a later move from replaying the same
    /// collision.
    /// </summary>
    protected virtual void OnMoveFinished()
    {
        if (CollisionTile != null)
        {
            HandleCollisionHit(CollisionTile.Type);
            ConnectedTile.CollisionTile = null;
        }
    }

    protected virtual void HandleCollisionHit(TileType hitType)
    {
        var data = GetCollisionEventDataForType(hitType);

        if (data != null)
        {
            PlaySound(data.CollisionAudioClips);
        }
        else
        {
            PlaySound(DefaultCollisionAudio);
        }
    }

    /// <summary>
    /// Linear search over CollisionDataByType that returns null when no entry matches the hit type.
    /// </summary>
    protected CollisionEventData GetCollisionEventDataForType(TileType hitType)
    {
        for (int i = 0; i < CollisionDataByType.Length; i++)
        {
            if (CollisionDataByType[i].CollisionTileType == hitType)
            {
                return CollisionDataByType[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Interpolates with Vector2.Lerp, whose t is clamped to 1, so the position stops exactly on
    /// the target. For example, moving from (2,3) to (5,3) gives dimensions (3,0) and length 3;
    /// with speed 6 and multiplier 1 the step is 2 per second, so progress reaches 1 after 0.5 s.
    /// When the tile already sits on the target, the loop body never runs and only the completion
    /// steps execute.
    /// </summary>
    protected virtual IEnumerator MovementAnimationCoroutine(Vector2 currentPosition, Vector2 targetPosition, Transform targetTransform, float animationSpeed, AudioClip[] movementClips)
    {
        var animationDimensions = targetPosition - currentPosition;
        var animationLength = Mathf.Abs(animationDimensions.x + animationDimensions.y);
        var newPosition = currentPosition;
        var animationStep = animationSpeed * AnimationSpeedMultiplier / animationLength;
        var animationProgress = 0f;

        _canAnimate = true;
        // The ArmReturnWithBoxAudioClips loop plays for every move, alongside the movement loop.
        var armReturnAudioStopCallback = LoopSound(ArmReturnWithBoxAudioClips);

        var animationSpeedMultiplier = 0f;
        Action movementAudioStopCallback;
        // A tile in a block moves at its leader's multiplier and loops the leader's movement clip,
        // so every tile of the block advances at the same rate.
        if (ConnectedTile.BlockLeaderTile == null)
        {
            animationSpeedMultiplier = AnimationSpeedMultiplier;
            movementAudioStopCallback = LoopSound(movementClips);
        }
        else
        {
            animationSpeedMultiplier = GameData.GetTileBehaviour(ConnectedTile.BlockLeaderTile).AnimationSpeedMultiplier;
            movementAudioStopCallback = LoopSound(GameData.GetTileBehaviour(ConnectedTile.BlockLeaderTile).MovingLoopAudioClip);
        }
        
        ParticleOn();       
        // The loop ends within 0.005 units of the target on both axes, or early when OnTileReset
        // clears _canAnimate. In both cases the completion steps below still run.
        while (_canAnimate && (Math.Abs(newPosition.x - targetPosition.x) > 0.005f || Math.Abs(newPosition.y - targetPosition.y) > 0.005f))
        {
            // Recomputed with the multiplier chosen above, which replaces the tile's own value
            // used in the first calculation.
            animationStep = (animationSpeed * animationSpeedMultiplier) / animationLength;
            newPosition = Vector2.Lerp(currentPosition, targetPosition, animationProgress);
            animationProgress += (animationStep * Time.deltaTime);
            // Only x and y change; the transform keeps its z value.
            targetTransform.position = new Vector3(newPosition.x, newPosition.y, targetTransform.position.z);
            yield return null;
        }
        // Order after the loop: particles begin to stop, the collision sound plays, both audio
        // loops end and AnimationFinished fires last.
        StartCoroutine(ParticleOffCoroutine());
        OnMoveFinished();
        movementAudioStopCallback();
        armReturnAudioStopCallback();

        CallAnimationFinishedEvent();
    }
    private void ParticleOn()
    {
        if (_particleSystem != null)
        {
            for (int i = 0; i < _particleSystem.Length; i++)
            {              
                _particleSystem[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Stop lets the particles already emitted play out; the objects are switched off 0.8 s later.
    /// Each entry must carry a ParticleSystem component.
    /// </summary>
    private IEnumerator ParticleOffCoroutine()
    {
        if (_particleSystem != null)
        {
            for (int i = 0; i < _particleSystem.Length; i++)
            {
                _particleSystem[i].GetComponent<ParticleSystem>().Stop();
            }
            yield return new WaitForSeconds(0.8f);
            for (int i = 0; i < _particleSystem.Length; i++)
            {
                _particleSystem[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Only Move returns a real stop action, for its looping sound. The other types play a one-shot
    /// sound and return a no-op, so callers can always invoke the result.
    /// </summary>
    protected Action PlayContextSound(TileActionAnimationType animationType)
    {
        Action stopCallback = (() => { });

        switch (animationType)
        {
            case TileActionAnimationType.Grabbed:
                PlaySound(GrabAudioClip);
                break;

            case TileActionAnimationType.Move:
                stopCallback = LoopSound(MovingLoopAudioClip);
                break;

            case TileActionAnimationType.LetGo:
                PlaySound(LetGoClip);
                break;
        }

        return stopCallback;
    }

    /// <summary>
    /// A null clip plays nothing, so an empty inspector slot is silent.
    /// </summary>
    protected void PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        AudioManager.PlayOneShot(clip);
    }

    /// <summary>
    /// Plays one clip chosen by GetRandomElement from the array.
    /// </summary>
    protected void PlaySound(AudioClip[] clips)
    {
        PlaySound(clips.GetRandomElement());
    }

    /// <summary>
    /// Returns the action that stops the loop. A null clip returns a no-op, so callers can invoke
    /// the result without a null check.
    /// </summary>
    protected Action LoopSound(AudioClip clip)
    {
        if (clip == null)
        {
            return (() =>
            {

            });
        }

        return AudioManager.LoopSound(clip);
    }

    protected Action LoopSound(AudioClip[] clips)
    {
        return LoopSound(clips.GetRandomElement());
    }
    #endregion  // Animations

    /// <summary>
    /// Uses Renderer.material, which in Unity gives this renderer its own material instance before
    /// the texture is changed.
    /// </summary>
    public void SetTexture(Texture newTexture)
    {
        _renderer.material.mainTexture = newTexture;
    }

    /// <summary>
    /// The cast throws InvalidCastException when _renderer is not a SpriteRenderer.
    /// </summary>
    public void SetTexture(Sprite newSprite)
    {
        //Setting texture manual
        var spriteRenderer = (SpriteRenderer) _renderer;
        spriteRenderer.sprite = newSprite;
    }

    /// <summary>
    /// Depends on ConnectedTile and _world, so it works only after Initialize.
    /// </summary>
    public void ResetTexture()
    {
        var originalWallSprite = SpritesProvider.GetSpriteForWall(ConnectedTile, _world);
        SetTexture(originalWallSprite);
    }

    /// <summary>
    /// The null check covers the case where no one has subscribed.
    /// </summary>
    protected void CallAnimationFinishedEvent()
    {
        if (AnimationFinished != null)
        {
            AnimationFinished(this);
        }
    }

    #region Grab position getters

    /// <summary>
    /// For example, a Right grab with a one-element array fails the length check and returns
    /// CurrentPosition.
    /// </summary>
    protected virtual Vector3 GetGrabPosition(Direction grabDirection)
    {
        var grabPosition = (Vector3) CurrentPosition;

        if (grabDirection == Direction.Up &&
            GrabPositionTransformsNESW.Length >= 1 &&
            GrabPositionTransformsNESW[0] != null)

        {
            grabPosition = GrabPositionTransformsNESW[0].position;
        }
        else if (grabDirection == Direction.Right &&
                 GrabPositionTransformsNESW.Length >= 2 &&
                 GrabPositionTransformsNESW[1] != null)
        {
            grabPosition = GrabPositionTransformsNESW[1].position;
        }
        else if (grabDirection == Direction.Down &&
                 GrabPositionTransformsNESW.Length >= 3 &&
                 GrabPositionTransformsNESW[2] != null)
        {
            grabPosition = GrabPositionTransformsNESW[2].position;
        }
        else if (grabDirection == Direction.Left &&
                 GrabPositionTransformsNESW.Length >= 4 &&
                 GrabPositionTransformsNESW[3] != null)
        {
            grabPosition = GrabPositionTransformsNESW[3].position;
        }

        return grabPosition;
    }

    /// <summary>
    /// Same index rules as GetGrabPosition, with the tile's own transform as the fallback.
    /// </summary>
    protected virtual Transform GetGrabTransform(Direction grabDirection)
    {
        var grabTransform = transform;

        if (grabDirection == Direction.Up &&
            GrabPositionTransformsNESW.Length >= 1 &&
            GrabPositionTransformsNESW[0] != null)
        {
            grabTransform = GrabPositionTransformsNESW[0];
        }
        else if (grabDirection == Direction.Right &&
                 GrabPositionTransformsNESW.Length >= 2 &&
                 GrabPositionTransformsNESW[1] != null)
        {
            grabTransform = GrabPositionTransformsNESW[1];
        }
        else if (grabDirection == Direction.Down &&
                 GrabPositionTransformsNESW.Length >= 3 &&
                 GrabPositionTransformsNESW[2] != null)
        {
            grabTransform = GrabPositionTransformsNESW[2];
        }
        else if (grabDirection == Direction.Left &&
                 GrabPositionTransformsNESW.Length >= 4 &&
                 GrabPositionTransformsNESW[3] != null)
        {
            grabTransform = GrabPositionTransformsNESW[3];
        }

        return grabTransform;
    }

    protected virtual bool GetGrabDirectionHideHand(Direction grabDirection)
    {
        var grabDirectionHideHand = false;

        if (grabDirection == Direction.Up)
        {
            if (GrabPositionHideHandNESW.Length >= 1)
            {
                grabDirectionHideHand = GrabPositionHideHandNESW[0];
            }
        }
        else if (grabDirection == Direction.Right)
        {
            if (GrabPositionHideHandNESW.Length >= 2)
            {
                grabDirectionHideHand = GrabPositionHideHandNESW[1];
            }
        }
        else if (grabDirection == Direction.Down)
        {
            if (GrabPositionHideHandNESW.Length >= 3)
            {
                grabDirectionHideHand = GrabPositionHideHandNESW[2];
            }
        }
        else if (grabDirection == Direction.Left)
        {
            if (GrabPositionHideHandNESW.Length >= 4)
            {
                grabDirectionHideHand = GrabPositionHideHandNESW[3];
            }
        }

        return grabDirectionHideHand;
    }
    #endregion  // Grab position getters

    /// <summary>
    /// Snaps the view to the model's grid cell and keeps its z value; OnTileReset uses it to undo
    /// any partial move.
    /// </summary>
    public void RefreshPosition()
    {
        transform.position = new Vector3(ConnectedTile.X, ConnectedTile.Y, transform.position.z);
    }

    /// <summary>
    /// Clearing _canAnimate stops a running movement coroutine at its next loop check, and that
    /// coroutine then runs its completion steps from the position just refreshed.
    /// </summary>
    protected virtual void OnTileReset()
    {
        _canAnimate = false;
        RefreshPosition();
    }

    /// <summary>
    /// One inspector row that maps a hit tile type to the clips played when this tile collides with
    /// it.
    /// </summary>
    [Serializable]
    public class CollisionEventData
    {
        public TileType CollisionTileType;
        public AudioClip[] CollisionAudioClips;
    }
}
