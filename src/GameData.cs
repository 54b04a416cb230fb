using Assets.Scripts.Models;
using UnityEngine;

public static class GameData
{
    public static LevelData CurrentLevelData;

    /// <summary>
    /// The live view that Initialize joined to the tile, or null.
    /// </summary>
    public static TileBehaviourBase GetTileBehaviour(Tile tile)
    {
        foreach (var tileBehaviour in Object.FindObjectsOfType<TileBehaviourBase>())
        {
            if (tileBehaviour.ConnectedTile == tile)
            {
                return tileBehaviour;
            }
        }

        return null;
    }
}
