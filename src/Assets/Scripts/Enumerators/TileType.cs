/*
 * The kinds of level cell; View names each tile object after one.
 */
namespace Assets.Scripts.Enumerators
{
    public enum TileType
    {
        Wall,
        Box,
        HandNode,
        HandBreaker,
        Exit
    }
}
