namespace Assets.Scripts.Enumerators
{
    /// <summary>
    /// The four sides. DirectionIndex follows Up, Right, Down, Left, the order of the NESW arrays.
    /// </summary>
    public class Direction
    {
        public static readonly Direction Up = new Direction(0);
        public static readonly Direction Right = new Direction(1);
        public static readonly Direction Down = new Direction(2);
        public static readonly Direction Left = new Direction(3);

        public readonly int DirectionIndex;

        private Direction(int directionIndex)
        {
            DirectionIndex = directionIndex;
        }
    }
}
