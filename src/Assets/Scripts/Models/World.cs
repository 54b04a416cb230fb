using System.Collections.Generic;

namespace Assets.Scripts.Models
{
    public class World
    {
        public readonly List<Tile> Tiles = new List<Tile>();

        /// <summary>
        /// The tile at a cell, or null where there is none.
        /// </summary>
        public Tile GetTile(int x, int y)
        {
            return Tiles.Find(tile => tile.X == x && tile.Y == y);
        }
    }
}
