using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enumerators;
using Assets.Scripts.GameStateScripts;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: loads a scene, makes what it holds and the tiles' objects as their
/// prefabs would, and runs the frames. The level is a row of tiles with walls around it:
///   y=3  W W W W W W W
///   y=2  W . . . . . W
///   y=1  W B H K E A W   box, hand node, hand breaker, exit, animated tile
///   y=0  W W W W W W W
/// </summary>
public class ExampleScene
{
    public const float FrameLength = 0.05f;

    public static readonly AudioClip Grab = Clip("grab");
    public static readonly AudioClip LetGo = Clip("let go");
    public static readonly AudioClip MovingLoop = Clip("moving loop");
    public static readonly AudioClip ArmReturn = Clip("arm return");
    public static readonly AudioClip HitWall = Clip("hit wall");
    public static readonly AudioClip Hit = Clip("hit");
    public static readonly AudioClip Activation = Clip("activation");
    public static readonly AudioClip IdleLoop = Clip("idle loop");

    public readonly World World = new World();
    public readonly List<TileBehaviourBase> Walls = new List<TileBehaviourBase>();
    public readonly TileBehaviourBase Box;
    public readonly TileBehaviourHandNode HandNode;
    public readonly TileBehaviourHandBreaker Breaker;
    public readonly TileBehaviourExit Exit;
    public readonly TileBehaviourAnimatedBase AnimatedTile;
    public readonly GameObject Particles;
    public readonly GameObject KeyPass;
    /// <summary>The breaker's doors, Up, Right, Down, Left.</summary>
    public readonly GameObject[] Doors;

    public ExampleScene(string sceneName, bool levelCompleted)
    {
        SceneManager.LoadScene(sceneName);
        GameData.CurrentLevelData = new LevelData { Completed = levelCompleted };

        var animationsManager = new GameObject("Animations manager").AddComponent<AnimationsManager>();
        animationsManager.TilesMoveAnimationSpeed = 2;
        animationsManager.RobotHandMoveAnimationSpeed = 2;
        var presentation = new GameObject("World presentation").AddComponent<WorldPresentationManager>();
        presentation.Robot = new GameObject("Robot").AddComponent<RobotBehaviour>();
        // Each wall sprite is named for the sides that have walls: N, E, S, W.
        var wallSprites = Enumerable.Range(0, 16)
            .Select(i => new Sprite { name = "walls-" + string.Concat("NESW".Where((side, bit) => (i & 1 << bit) != 0)) })
            .ToArray();
        Engine.SetSerializedField(new GameObject("Sprites").AddComponent<SpritesProvider>(), "_wallSprites", wallSprites);

        var hand = new GameObject("Robot hand");
        hand.SetActive(false);
        Child(hand, "Hand renderer", 0, 0, -1).AddComponent<SpriteRenderer>();
        var handPrefab = hand.AddComponent<RobotHandBehaviour>();
        var armLinePrefab = new GameObject("Arm line").AddComponent<ArmLineRenderer>();

        for (var x = 0; x <= 6; x++)
        {
            for (var y = 0; y <= 3; y++)
            {
                if (x == 0 || x == 6 || y == 0 || y == 3)
                {
                    World.Tiles.Add(new Tile(x, y, TileType.Wall));
                }
            }
        }

        World.Tiles.Add(new Tile(1, 1, TileType.Box));
        World.Tiles.Add(new Tile(2, 1, TileType.HandNode));
        World.Tiles.Add(new Tile(3, 1, TileType.HandBreaker));
        World.Tiles.Add(new Tile(4, 1, TileType.Exit));
        World.Tiles.Add(new Tile(5, 1, TileType.Box));
        foreach (var wall in World.Tiles.Where(tile => tile.Type == TileType.Wall))
        {
            Walls.Add(Wake(View<TileBehaviourBase>(wall.X, wall.Y)));
        }

        var box = View<TileBehaviourBase>(1, 1);
        Particles = Child(box.gameObject, "Particles", 0, 0, 0);
        Particles.AddComponent<ParticleSystem>();
        Particles.SetActive(false);
        var collisionData = new TileBehaviourBase.CollisionEventData { CollisionTileType = TileType.Wall, CollisionAudioClips = new[] { HitWall } };
        Box = Wake(box, "GrabAudioClip", new[] { Grab }, "LetGoClip", new[] { LetGo }, "MovingLoopAudioClip", new[] { MovingLoop },
            "ArmReturnWithBoxAudioClips", new[] { ArmReturn }, "DefaultCollisionAudio", new[] { Hit },
            "CollisionDataByType", new[] { collisionData }, "_particleSystem", new[] { Particles },
            "GrabPositionTransformsNESW", new[] { Child(box.gameObject, "Grab up", 0, 0.4f, 0).transform },
            "GrabPositionHideHandNESW", new[] { false, true });

        var handNode = View<TileBehaviourHandNode>(2, 1);
        HandNode = Wake(handNode, "_armHandPrefab", handPrefab, "_armLinePrefab", armLinePrefab,
            "GrabPositionTransformsNESW", new[] { null, Child(handNode.gameObject, "Grab right", 0.5f, 0, 0).transform });

        var breaker = View<TileBehaviourHandBreaker>(3, 1);
        Doors = "Up Right Down Left".Split(' ').Select(side => Child(breaker.gameObject, "Doors " + side, 0, 0, 0)).ToArray();
        Breaker = Wake(breaker, "_armHandPrefab", handPrefab, "_armLinePrefab", armLinePrefab,
            "_doorsUp", Doors[0], "_doorsRight", Doors[1], "_doorsDown", Doors[2], "_doorsLeft", Doors[3]);

        var exit = View<TileBehaviourExit>(4, 1);
        KeyPass = Child(exit.gameObject, "Key pass", 0, 0, 0);
        Exit = Wake(exit, "_keypass", KeyPass);

        AnimatedTile = Wake(View<TileBehaviourAnimatedBase>(5, 1), "ActivationDelay", 0.5f,
            "AnimationSpeedMultiplier", 2f, "GrabAudioClip", new[] { Grab }, "ActivationClip", new[] { Activation }, "IdleAudioClip", IdleLoop);
        // The scene's first frame, so that Time.deltaTime is a frame's length from here on.
        Engine.RunFrame(FrameLength);
    }

    /// <summary>
    /// The object of the tile at a cell as its prefab holds it before it wakes: inactive, with a sprite
    /// renderer and an animator.
    /// </summary>
    public T View<T>(int x, int y) where T : TileBehaviourBase, new()
    {
        var gameObject = new GameObject(World.GetTile(x, y).Type.ToString());
        gameObject.SetActive(false);
        gameObject.transform.position = new Vector3(x, y, 0);
        Child(gameObject, "Sprite", 0, 0, 0).AddComponent<SpriteRenderer>();
        gameObject.AddComponent<Animator>();
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Fills the view's serialized fields (name, value, ...), wakes it and joins it to the tile at its cell.
    /// </summary>
    public T Wake<T>(T view, params object[] fields) where T : TileBehaviourBase
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            Engine.SetSerializedField(view, (string) fields[i], fields[i + 1]);
        }

        view.gameObject.SetActive(true);
        var cell = view.CurrentPosition;
        view.Initialize(World.GetTile(cell.X, cell.Y), World);
        return view;
    }

    /// <summary>
    /// Starts the animation and runs frames until the view raises AnimationFinished. Returns the frames
    /// run, or -1 when ten seconds pass without it.
    /// </summary>
    public static int Play(TileBehaviourBase view, TileActionAnimationType animationType)
    {
        var finished = false;
        Action<TileBehaviourBase> onFinished = finishedView => finished = true;
        view.AnimationFinished += onFinished;
        view.StartAnimation(animationType);
        var frames = 0;
        while (!finished && frames < 200)
        {
            Engine.RunFrame(FrameLength);
            frames++;
        }

        view.AnimationFinished -= onFinished;
        return finished ? frames : -1;
    }

    public static void RunFrames(int frames)
    {
        for (var frame = 0; frame < frames; frame++)
        {
            Engine.RunFrame(FrameLength);
        }
    }

    /// <summary>
    /// What the sound device was told: the one-shots in order, and the loops still playing.
    /// </summary>
    public static string Sounds()
    {
        var played = AudioManager.Instance.GetComponent<AudioSource>().PlayedOneShots.Select(clip => clip.name);
        var looping = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.loop && source.isPlaying).Select(source => source.clip.name);
        return string.Format("played [{0}], looping [{1}]", string.Join(", ", played), string.Join(", ", looping));
    }

    public string DoorStates()
    {
        return string.Join(" ", Doors.Select(door => door.activeSelf ? "closed" : "open"));
    }

    private static GameObject Child(GameObject parent, string name, float x, float y, float z)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
