/*
 * Builds one example scene and runs ten numbered checks against it in order, printing what each
 * finds. All checks share that scene, so each sees what earlier ones left: the box's tile stays at
 * y = 2 from the fourth check on. Sounds reports every one-shot played since the start, not only
 * the latest ones.
 */
using System;
using System.Linq;
using Assets.Scripts.Enumerators;
using Assets.Scripts.GameState;
using Assets.Scripts.GameStateScripts;
using Assets.Scripts.Solver.Datatypes;
using UnityEngine;

/// <summary>
/// Plays each job once on the example scene, as the missing game would, and prints what came of it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The scene name and the not-completed flag are the conditions under which the seventh
        // check reports the exit's key pass.
        var scene = new ExampleScene("GameplayScene", false);

        // Walls[0] is the wall at (0, 0): the build loops run x outer and y inner, so the first
        // four walls are the left column.
        var wall = scene.Walls[0];
        var wallRenderer = wall.GetComponentInChildren<SpriteRenderer>();
        Console.WriteLine("1. Walls: {0}", string.Join(", ", scene.Walls.Take(4).Select(view => view.name)));
        wall.SetTexture(new Texture { name = "cracked" });
        Console.WriteLine("   texture set: {0}", wallRenderer.material.mainTexture.name);
        // The blank sprite goes in before ResetTexture, so a printed name other than blank was set
        // by the reset.
        wall.SetTexture(new Sprite { name = "blank" });
        wall.ResetTexture();
        Console.WriteLine("   sprite after ResetTexture: {0}", wallRenderer.sprite.name);

        var boxTile = scene.Box.ConnectedTile;
        // Only the model's Y moves; Reset raises TileReset, and the printed position shows where
        // the view put the box in answer.
        boxTile.Y = 2;
        boxTile.Reset();
        Console.WriteLine("2. Reset with the box's tile at (1, 2): the box stands at {0}", scene.Box.transform.position);
        boxTile.Y = 1;
        boxTile.Reset();
        // PostGrab only raises TilePostGrabbed; Direction.Right has DirectionIndex 1.
        scene.HandNode.ConnectedTile.PostGrab(Direction.Right);
        Console.WriteLine("   post-grab Right reached the hand node: exit direction index {0}", scene.HandNode.ExitDirection.DirectionIndex);

        // Arguments run left to right: Grabbed plays to its end, then LetGo, then Sounds reads the
        // clips both played.
        Console.WriteLine("3. Grabbed finished in {0} frames, LetGo in {1}; {2}", ExampleScene.Play(scene.Box, TileActionAnimationType.Grabbed),
            ExampleScene.Play(scene.Box, TileActionAnimationType.LetGo), ExampleScene.Sounds());
        Console.WriteLine("   ArmExtend on a box gives {0}", scene.Box.StartAnimation(TileActionAnimationType.ArmExtend) == null ? "nothing" : "a coroutine");

        // The box's tile moves to (1, 2) with the wall at (1, 3) as its collision tile, the Wall
        // type for which the box's CollisionDataByType holds the hit wall clip.
        boxTile.Y = 2;
        boxTile.CollisionTile = scene.World.GetTile(1, 3);
        Console.WriteLine("4. Move from (1, 1) to (1, 2) finished in {0} frames: box at {1}, particles {2}, robot {3}; {4}",
            ExampleScene.Play(scene.Box, TileActionAnimationType.Move), scene.Box.transform.position, scene.Particles.activeSelf ? "on" : "off",
            AnimationsManager.Instance.RobotAnimationState, ExampleScene.Sounds());
        // Twenty frames of 0.05 s make the one second the next line speaks of.
        ExampleScene.RunFrames(20);
        Console.WriteLine("   a second later the particles are {0}", scene.Particles.activeSelf ? "on" : "off");

        // Up has index 0 and Right index 1; the box holds a grab transform only for Up, and
        // hide-hand flags false for Up and true for Right.
        foreach (var direction in new[] { Direction.Up, Direction.Right })
        {
            boxTile.Grab(direction);
            Console.WriteLine("5. Grabbed from side {0}: grab position {1}, transform {2}, hide hand {3}", direction.DirectionIndex, scene.Box.GrabPosition,
                scene.Box.GrabTransform.name, scene.Box.GrabDirectionHideHand);
        }

        var animator = scene.AnimatedTile.GetComponent<Animator>();
        Console.WriteLine("6. Animated tile: Grabbed finished in {0} frames, activated {1}; {2}", ExampleScene.Play(scene.AnimatedTile, TileActionAnimationType.Grabbed),
            animator.GetBool("activated"), ExampleScene.Sounds());
        ExampleScene.Play(scene.AnimatedTile, TileActionAnimationType.LetGo);
        Console.WriteLine("   after LetGo: activated {0}; {1}", animator.GetBool("activated"), ExampleScene.Sounds());

        Console.WriteLine("7. Exit in GameplayScene, level not completed: key pass shown {0}", scene.KeyPass.activeSelf);
        scene.Exit.HideKeyPass();
        Console.WriteLine("   after HideKeyPass: key pass shown {0}", scene.KeyPass.activeSelf);

        var hand = scene.HandNode.RoboticHand;
        var anchor = scene.HandNode.GetComponentInChildren<ArmLineRenderer>().MyPoint2;
        Console.WriteLine("8. Hand node: hand made at {0}, anchor at {1}", hand.transform.position, anchor.position);
        Console.WriteLine("   ArmReturn finished in {0} frames: hand at {1}, shown {2}", ExampleScene.Play(scene.HandNode, TileActionAnimationType.ArmReturn),
            hand.transform.position, hand.gameObject.activeSelf);
        scene.HandNode.ConnectedTile.Reset();
        Console.WriteLine("   after reset: hand at {0}, anchor at {1}; returning delay {2}", hand.transform.position, anchor.position, scene.HandNode.InternalHandReturningDelay);

        var breakerTile = scene.Breaker.ConnectedTile;
        Console.WriteLine("9. Breaker doors (Up Right Down Left) after awake: {0}", scene.DoorStates());
        // IsActivated is set straight on the model, since no Tile method changes it; Grab then
        // stores Up, and PostGrab raises its event with Right.
        breakerTile.IsActivated = true;
        breakerTile.Grab(Direction.Up);
        breakerTile.PostGrab(Direction.Right);
        Console.WriteLine("   activated, grabbed from Up, exit Right: {0}", scene.DoorStates());
        // Extends the breaker's hand to (3, 2), one cell above the breaker; when the move ends,
        // HandMovement sets ArmWasExtended before the ArmReturn below. From the breaker's cell,
        // speed 2 adds 2 × 0.05 / 1 = 0.1 progress a frame, so the move ends in 10 frames.
        scene.Breaker.RoboticHand.HandMovementCoroutine(TileActionAnimationType.ArmExtend, scene.Breaker, () => { }, new Vector3(3, 2, 0));
        ExampleScene.RunFrames(20);
        Console.WriteLine("   ArmReturn after an extension finished in {0} frames: hand at {1}, doors {2}", ExampleScene.Play(scene.Breaker, TileActionAnimationType.ArmReturn),
            scene.Breaker.RoboticHand.transform.position, scene.DoorStates());
        Console.WriteLine("   hides hand {0}, returning delay {1}", scene.Breaker.GrabDirectionHideHand, scene.Breaker.InternalHandReturningDelay);

        // Each of the four snapshots, None included, goes through Aggregate once; the counts then
        // printed split them between common and special features.
        var statistics = new TileStatistics();
        foreach (var feature in new[] { SpecialFeatureType.PulledByPlayer, SpecialFeatureType.PulledTo, SpecialFeatureType.HandBreaker, SpecialFeatureType.None })
        {
            statistics.Aggregate(new TileStateSnapshot { PreviousSpecialFeatureUsed = feature });
        }

        Console.WriteLine("10. Statistics of PulledByPlayer, PulledTo, HandBreaker, None: {0} usages, {1} common, {2} special", statistics.NumberOfUsages,
            statistics.NumberOfUsagesForCommonFeatures, statistics.NumberOfUsagesForSpecialFeatures);
    }
}
