/*
 * A grid cell with conversions to and from engine vectors; a world position rounds each axis to
 * the nearest cell, and a cell converts back at z = 0.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.DataStructure
{
    /// <summary>
    /// A grid cell. A world position converts to the nearest cell.
    /// </summary>
    public struct IntegralVector2
    {
        public int X;
        public int Y;

        public IntegralVector2(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static implicit operator IntegralVector2(Vector3 position)
        {
            // Math.Round rounds halves to even, so x = 2.5 gives cell 2 and 3.5 gives 4; z is
            // dropped.
            return new IntegralVector2((int) Math.Round(position.x), (int) Math.Round(position.y));
        }

        public static implicit operator Vector2(IntegralVector2 cell)
        {
            return new Vector2(cell.X, cell.Y);
        }

        public static implicit operator Vector3(IntegralVector2 cell)
        {
            return new Vector3(cell.X, cell.Y, 0);
        }
    }
}
