/*
 * Picks a wall's sprite from the walls on its four sides, read from the world. The lookup is
 * static but uses the sprite table of the live scene instance, which is set in Awake.
 */
using Assets.Scripts.Enumerators;
using Assets.Scripts.GameStateScripts;
using Assets.Scripts.Models;
using UnityEngine;

public class SpritesProvider : SingletonPerSceneMonoBehaviour<SpritesProvider>
{
    /// <summary>
    /// Sixteen sprites, indexed by the walls beside the tile: 1 above, 2 right, 4 below, 8 left.
    /// </summary>
    [SerializeField]
    private Sprite[] _wallSprites;

    public static Sprite GetSpriteForWall(Tile tile, World world)
    {
        var neighbours = new[]
        {
            world.GetTile(tile.X, tile.Y + 1),
            world.GetTile(tile.X + 1, tile.Y),
            world.GetTile(tile.X, tile.Y - 1),
            world.GetTile(tile.X - 1, tile.Y)
        };

        var index = 0;
        for (var i = 0; i < neighbours.Length; i++)
        {
            if (neighbours[i] != null && neighbours[i].Type == TileType.Wall)
            {
                // A wall on side i sets bit i, and a missing neighbour counts as no wall: at (0,
                // 0), walls above and to the right give 1 + 2 = 3.
                index += 1 << i;
            }
        }

        return Instance._wallSprites[index];
    }
}
