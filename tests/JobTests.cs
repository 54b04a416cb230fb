/*
 * Drives the game's tile views, robotic hands, doors and tile statistics through the imitation
 * engine and checks the results frame by frame. xUnit makes a new JobTests for each test, so the
 * field builds a fresh ExampleScene each time. Parallel runs are off because the engine keeps its
 * scene list, coroutines and frame time in static members. A test changes a tile, starts a view's
 * animation, then advances time with ExampleScene.RunFrames or runs the animation out with
 * ExampleScene.Play. It then checks positions, animator flags, door states and the Sounds log.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Enumerators;
using Assets.Scripts.GameState;
using Assets.Scripts.GameStateScripts;
using Assets.Scripts.Models;
using Assets.Scripts.Solver.Datatypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of JOBS.md, then the rules they rest on. The engine's state is shared, so each
/// test starts by loading the example's scene.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Built with true instead, the GameplayScene example starts with its key pass hidden, while
    /// the MenuScene one still shows it.
    /// </summary>
    private readonly ExampleScene _scene = new ExampleScene("GameplayScene", false);

    [Fact]
    public void WallsTakeTheSpriteOfTheirWallNeighboursAndResetToIt()
    {
        var corner = _scene.Walls[0];
        var renderer = corner.GetComponentInChildren<SpriteRenderer>();
        // Wall names follow the sides where other walls touch them, so they depend on the
        // example's layout.
        Assert.Equal("Wall - walls-NE", corner.name);
        Assert.Equal("Wall - walls-ES", _scene.Walls[3].name);
        Assert.Equal("Wall - walls-EW", _scene.Walls[4].name);

        var texture = new Texture();
        corner.SetTexture(texture);
        Assert.Same(texture, renderer.material.mainTexture);
        corner.SetTexture(new Sprite());
        corner.ResetTexture();
        Assert.Equal("walls-NE", renderer.sprite.name);
    }

    [Fact]
    public void TileEventsReachTheHandlersWithTheTilesViewUntilTheViewIsDestroyed()
    {
        // Destroying a view that was never tied to a tile must not throw.
        UnityEngine.Object.Destroy(new GameObject("Not initialized").AddComponent<TileBehaviourBase>());
        var tile = new Tile(2, 2, TileType.Box);
        _scene.World.Tiles.Add(tile);
        var view = _scene.Wake(_scene.View<RecordingView>(2, 2));

        tile.Grab(Direction.Up);
        tile.PostGrab(Direction.Down);
        tile.Click();
        tile.RejectGrab(Direction.Left);
        // Reset moves the view to the tile's current cell, here (3, 2, 0).
        tile.X = 3;
        tile.Reset();
        // No entry has the suffix, so every handler got the view itself.
        Assert.Equal(new[] { "grabbed", "post-grabbed", "clicked", "not grabbable" }, view.Calls);
        Assert.Equal(new Vector3(3, 2, 0), view.transform.position);

        // Once the view is destroyed, tile events add no calls and a reset no longer moves it.
        UnityEngine.Object.Destroy(view.gameObject);
        tile.Click();
        tile.X = 4;
        tile.Reset();
        Assert.Equal(4, view.Calls.Count);
        Assert.Equal(new Vector3(3, 2, 0), view.transform.position);
    }

    [Fact]
    public void GrabAndLetGoPlayTheirClipsAndFinishWhileArmAnimationsDoNothingOnABox()
    {
        // Only the grab and let-go clips reach the sound log; the arm animations do nothing on a
        // box.
        Assert.Equal(0, ExampleScene.Play(_scene.Box, TileActionAnimationType.Grabbed));
        Assert.Equal(0, ExampleScene.Play(_scene.Box, TileActionAnimationType.LetGo));
        Assert.Equal(-1, ExampleScene.Play(_scene.Box, TileActionAnimationType.ArmExtend));
        Assert.Equal(-1, ExampleScene.Play(_scene.Box, TileActionAnimationType.ArmReturn));
        Assert.Equal("played [grab, let go], looping []", ExampleScene.Sounds());
    }

    [Fact]
    public void MoveSlidesToTheTilesCellThenStopsItsLoopsAndParticlesAndPlaysTheHitOnce()
    {
        var tile = _scene.Box.ConnectedTile;
        var finished = CountFinished(_scene.Box);
        tile.Y = 2;
        // The cell beyond the target sets the hit clip, which is logged below as 'hit wall'.
        tile.CollisionTile = _scene.World.GetTile(1, 3);
        _scene.Box.StartAnimation(TileActionAnimationType.Move);
        // Speed 2 and multiplier 1 cross the cell in half a second: halfway after five frames.
        ExampleScene.RunFrames(5);
        Assert.Equal(1.5, _scene.Box.transform.position.y, 3);
        Assert.True(_scene.Particles.activeSelf);
        Assert.Equal(RobotAnimState.Pulling, AnimationsManager.Instance.RobotAnimationState);
        Assert.Equal("played [], looping [arm return, moving loop]", ExampleScene.Sounds());

        // Fifteen frames pass the half-second crossing, giving one finish, the box on its cell and
        // the loops swapped for one hit.
        ExampleScene.RunFrames(10);
        Assert.Equal(1, finished());
        Assert.Equal(new Vector3(1, 2, 0), _scene.Box.transform.position);
        Assert.Equal("played [hit wall], looping []", ExampleScene.Sounds());
        // The particles, on mid-slide, are off thirty-two frames from the start.
        ExampleScene.RunFrames(17);
        Assert.False(_scene.Particles.activeSelf);

        // Moving back with the same collision tile adds no hit: the log keeps every played clip
        // and still holds one.
        tile.Y = 1;
        ExampleScene.Play(_scene.Box, TileActionAnimationType.Move);
        Assert.Equal("played [hit wall], looping []", ExampleScene.Sounds());
    }

    [Fact]
    public void AFollowerSlidesAtItsLeadersPaceAHitWithNoClipForItsTypePlaysTheDefaultAndAResetStopsTheSlide()
    {
        var follower = _scene.AnimatedTile.ConnectedTile;
        // With a leader set, the follower matches the box's pace and loops only the moving sound,
        // without the arm return.
        follower.BlockLeaderTile = _scene.Box.ConnectedTile;
        follower.Y = 2;
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.Move);
        ExampleScene.RunFrames(5);
        Assert.Equal(1.5, _scene.AnimatedTile.transform.position.y, 3);
        Assert.Equal("played [], looping [moving loop]", ExampleScene.Sounds());

        var tile = _scene.Box.ConnectedTile;
        tile.Y = 2;
        // The hand node's tile has no hit clip for its type, so the default 'hit' plays.
        tile.CollisionTile = _scene.HandNode.ConnectedTile;
        ExampleScene.Play(_scene.Box, TileActionAnimationType.Move);
        Assert.Contains("played [hit]", ExampleScene.Sounds());

        var finished = CountFinished(_scene.Box);
        tile.Y = 1;
        _scene.Box.StartAnimation(TileActionAnimationType.Move);
        ExampleScene.RunFrames(3);
        // Three frames into a slide toward y 1, the tile goes back to y 2 and is reset; the box
        // must end there with one finish.
        tile.Y = 2;
        tile.Reset();
        ExampleScene.RunFrames(15);
        Assert.Equal(new Vector3(1, 2, 0), _scene.Box.transform.position);
        Assert.Equal(1, finished());
    }

    [Fact]
    public void GrabPositionsTakeTheSidesTransformAndFlagOrElseTheTileItself()
    {
        var tile = _scene.Box.ConnectedTile;
        tile.Grab(Direction.Up);
        // Up has its own grab transform, 0.4 above the box, and keeps the hand visible.
        Assert.Equal(new Vector3(1, 1.4f, 0), _scene.Box.GrabPosition);
        Assert.Equal("Grab up", _scene.Box.GrabTransform.name);
        Assert.False(_scene.Box.GrabDirectionHideHand);

        // Right has none, so the box's own transform and centre are used, and this side hides the
        // hand.
        tile.Grab(Direction.Right);
        Assert.Equal(new Vector3(1, 1, 0), _scene.Box.GrabPosition);
        Assert.Same(_scene.Box.transform, _scene.Box.GrabTransform);
        Assert.True(_scene.Box.GrabDirectionHideHand);

        tile.Grab(Direction.Left);
        Assert.False(_scene.Box.GrabDirectionHideHand);
    }

    [Fact]
    public void AnAnimatedTileActivatesAfterItsDelayAndALetGoEndsIt()
    {
        var animator = _scene.AnimatedTile.GetComponent<Animator>();
        var finished = CountFinished(_scene.AnimatedTile);
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.Grabbed);
        // Nine frames are too few and eleven are enough, so the activation delay lies between
        // them; the finish comes with the activation.
        ExampleScene.RunFrames(9);
        Assert.False(animator.GetBool("activated"));
        Assert.Equal(0, finished());

        ExampleScene.RunFrames(2);
        Assert.True(animator.GetBool("activated"));
        Assert.Equal(1, finished());
        Assert.Equal("played [grab, activation], looping [idle loop]", ExampleScene.Sounds());

        // The let-go clears the flag and the idle loop at once.
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.LetGo);
        Assert.False(animator.GetBool("activated"));
        Assert.Equal("played [grab, activation], looping []", ExampleScene.Sounds());
    }

    [Fact]
    public void ALetGoInsideTheDelayPreventsActivationAndAResetEndsTheIdleLoop()
    {
        var animator = _scene.AnimatedTile.GetComponent<Animator>();
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.Grabbed);
        ExampleScene.RunFrames(5);
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.LetGo);
        ExampleScene.RunFrames(10);
        Assert.False(animator.GetBool("activated"));
        Assert.Equal("played [grab], looping []", ExampleScene.Sounds());

        // A reset after a full grab clears the flag and the idle loop.
        ExampleScene.Play(_scene.AnimatedTile, TileActionAnimationType.Grabbed);
        _scene.AnimatedTile.ConnectedTile.Reset();
        Assert.False(animator.GetBool("activated"));
        Assert.EndsWith("looping []", ExampleScene.Sounds());

        // Grabbed again inside the delay: only the second grab activates, and a let-go ends its loop.
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.Grabbed);
        ExampleScene.RunFrames(5);
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.LetGo);
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.Grabbed);
        // Twelve frames after the first grab its delay is over, but only seven have passed since
        // the second, so nothing left from the first grab may activate.
        ExampleScene.RunFrames(7);
        Assert.False(animator.GetBool("activated"));
        ExampleScene.RunFrames(5);
        Assert.True(animator.GetBool("activated"));
        _scene.AnimatedTile.StartAnimation(TileActionAnimationType.LetGo);
        Assert.EndsWith("looping []", ExampleScene.Sounds());
    }

    [Fact]
    public void TheKeyPassShowsInGameplayOnlyWhileTheLevelIsNotCompleted()
    {
        Assert.True(_scene.KeyPass.activeSelf);
        _scene.Exit.HideKeyPass();
        Assert.False(_scene.KeyPass.activeSelf);

        Assert.False(new ExampleScene("GameplayScene", true).KeyPass.activeSelf);
        Assert.True(new ExampleScene("MenuScene", true).KeyPass.activeSelf);
    }

    [Fact]
    public void AHandNodeMakesItsHandOnFirstUseAndReturnsItToTheExitSide()
    {
        var node = _scene.HandNode;
        var tile = node.ConnectedTile;
        // The hand and its arm line exist only once RoboticHand is read.
        Assert.Null(node.GetComponentInChildren<ArmLineRenderer>());
        var hand = node.RoboticHand;
        var armLine = node.GetComponentInChildren<ArmLineRenderer>();
        Assert.Same(hand.HandRendererTransform, armLine.MyPoint1);

        tile.Grab(Direction.Left);
        tile.PostGrab(Direction.Right);
        Assert.Same(Direction.Right, node.ExitDirection);
        // Play reports 5 for this return, which leaves the hand hidden at x 2.5, half a cell
        // toward the exit side, and the arm anchor at z -1.
        Assert.Equal(5, ExampleScene.Play(node, TileActionAnimationType.ArmReturn));
        Assert.Equal(new Vector3(2.5f, 1, 0), hand.transform.position);
        Assert.False(hand.gameObject.activeSelf);
        Assert.Equal(new Vector3(2.5f, 1, -1), node.UpdateArmAnchorPosition());
        Assert.Equal(new Vector3(2.5f, 1, -1), armLine.MyPoint2.position);

        // Reset brings the hand and the arm's far end back from the exit side and clears the
        // return delay.
        tile.Reset();
        Assert.Equal(new Vector3(2, 1, 0), hand.transform.position);
        Assert.Equal(new Vector3(2, 1, 0), armLine.MyPoint2.position);
        Assert.Equal(0f, node.InternalHandReturningDelay);
    }

    [Fact]
    public void AnActivatedBreakerClosesTheUnusedDoorsUntilItsHandReturnsOncePerExtension()
    {
        var breaker = _scene.Breaker;
        var tile = breaker.ConnectedTile;
        Assert.Equal("open open open open", _scene.DoorStates());
        // The hand is sent out to (3, 2, 0) for twenty frames, so the return below starts from an
        // extended arm.
        breaker.RoboticHand.HandMovementCoroutine(TileActionAnimationType.ArmExtend, breaker, () => { }, new Vector3(3, 2, 0));
        ExampleScene.RunFrames(20);
        tile.IsActivated = true;
        tile.Grab(Direction.Up);
        tile.PostGrab(Direction.Right);
        // Activated and left to the right, the breaker closes the last two doors; inactive, it
        // closes none.
        Assert.Equal("open open closed closed", _scene.DoorStates());

        Assert.NotEqual(-1, ExampleScene.Play(breaker, TileActionAnimationType.ArmReturn));
        Assert.Equal("open open open open", _scene.DoorStates());
        Assert.Equal(3.27, breaker.RoboticHand.transform.position.x, 3);
        Assert.Equal(1.11, breaker.RoboticHand.transform.position.y, 3);
        // The return reopens the doors; a second return on the same extension gives null.
        Assert.Null(breaker.StartAnimation(TileActionAnimationType.ArmReturn));

        tile.Grab(Direction.Down);
        // Down hides the hand, grabs at y 0.915 and has a return delay of 0.4.
        Assert.Equal(0.915, breaker.GrabPosition.y, 3);
        Assert.True(breaker.GrabDirectionHideHand);
        Assert.Equal(0.4f, breaker.InternalHandReturningDelay);
    }

    [Fact]
    public void AnInactiveBreakerKeepsItsDoorsOpenAndALetGoOrResetOpensThem()
    {
        var tile = _scene.Breaker.ConnectedTile;
        tile.Grab(Direction.Up);
        tile.PostGrab(Direction.Right);
        Assert.Equal("open open open open", _scene.DoorStates());

        tile.IsActivated = true;
        // Which doors close follows the exit side: down closes the second and fourth.
        tile.PostGrab(Direction.Down);
        Assert.Equal("open closed open closed", _scene.DoorStates());
        _scene.Breaker.StartAnimation(TileActionAnimationType.LetGo);
        Assert.Equal("open open open open", _scene.DoorStates());

        tile.PostGrab(Direction.Left);
        tile.Reset();
        Assert.Equal("open open open open", _scene.DoorStates());
    }

    [Fact]
    public void StatisticsCountPullsAsCommonOtherFeaturesAsSpecialAndNoneNotAtAll()
    {
        var statistics = new TileStatistics();
        foreach (var feature in Enum.GetValues<SpecialFeatureType>())
        {
            // Each defined feature is fed once as the previous one used, so a new
            // SpecialFeatureType value changes these totals.
            statistics.Aggregate(new TileStateSnapshot { PreviousSpecialFeatureUsed = feature });
        }

        Assert.Equal(5, statistics.NumberOfUsages);
        Assert.Equal(3, statistics.NumberOfUsagesForCommonFeatures);
        Assert.Equal(2, statistics.NumberOfUsagesForSpecialFeatures);
        Assert.False(statistics.UsagesOfSpecialFeatures.ContainsKey(SpecialFeatureType.None));
        Assert.Equal(1, statistics.UsagesOfSpecialFeatures[SpecialFeatureType.HandBreaker]);
    }

    private static Func<int> CountFinished(TileBehaviourBase view)
    {
        // Only finishes after this call are counted; the returned function reads the running
        // total.
        var count = 0;
        view.AnimationFinished += finishedView => count++;
        return () => count;
    }

    /// <summary>
    /// A view that records which of its handlers ran, and whether with itself.
    /// </summary>
    public class RecordingView : TileBehaviourBase
    {
        public readonly List<string> Calls = new List<string>();

        protected override void OnTileGrabbed(TileBehaviourBase tileBehaviour)
        {
            Record("grabbed", tileBehaviour);
        }

        protected override void OnTilePostGrabbed(TileBehaviourBase tileBehaviour, Direction direction)
        {
            Record("post-grabbed", tileBehaviour);
        }

        protected override void OnTileClicked(TileBehaviourBase tileBehaviour)
        {
            Record("clicked", tileBehaviour);
        }

        protected override void OnTileNotGrabbable(TileBehaviourBase tileBehaviour, Direction direction)
        {
            Record("not grabbable", tileBehaviour);
        }

        private void Record(string call, TileBehaviourBase tileBehaviour)
        {
            // The suffix marks a handler passed some view other than this one.
            Calls.Add(tileBehaviour == this ? call : call + " with another view");
        }
    }
}
