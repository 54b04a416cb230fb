/*
 * A level cell in the model: its position, type and grab state, and the events through which views
 * follow it. Each method only raises its event, and does so only when a listener is attached, so
 * calls made with no listener do nothing. Grab stores the side before raising TileGrabbed, so a
 * listener reading GrabbedDirection already sees the new side. Reset changes no field, so a caller
 * moves X or Y first and listeners read the new cell.
 */
using System;
using Assets.Scripts.Enumerators;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// One cell of the level. The game calls the methods below, and each raises the event the views
    /// listen to.
    /// </summary>
    public class Tile
    {
        public int X;
        public int Y;
        public TileType Type;
        public Direction GrabbedDirection;
        /// <summary>
        /// The tile that a moving tile runs into; callers set it before starting a Move.
        /// </summary>
        public Tile CollisionTile;
        public Tile BlockLeaderTile;
        /// <summary>
        /// Set by callers, as the example does for the breaker; no method here changes it.
        /// </summary>
        public bool IsActivated;

        public event Action<Tile, Direction> TileGrabbed;
        public event Action<Tile, Direction> TilePostGrabbed;
        public event Action<Tile, Direction> TileNotGrabbable;
        public event Action<Tile> TileClicked;
        public event Action TileReset;

        public Tile(int x, int y, TileType type)
        {
            X = x;
            Y = y;
            Type = type;
        }

        public void Grab(Direction direction)
        {
            GrabbedDirection = direction;
            if (TileGrabbed != null)
            {
                TileGrabbed(this, direction);
            }
        }

        public void PostGrab(Direction direction)
        {
            if (TilePostGrabbed != null)
            {
                TilePostGrabbed(this, direction);
            }
        }

        public void RejectGrab(Direction direction)
        {
            if (TileNotGrabbable != null)
            {
                TileNotGrabbable(this, direction);
            }
        }

        public void Click()
        {
            if (TileClicked != null)
            {
                TileClicked(this);
            }
        }

        public void Reset()
        {
            if (TileReset != null)
            {
                TileReset();
            }
        }
    }
}
