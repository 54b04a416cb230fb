/*
 * The animations a tile view can start, one for each game action.
 */
namespace Assets.Scripts.Enumerators
{
    public enum TileActionAnimationType
    {
        ArmExtend,
        ArmReturn,
        Grabbed,
        LetGo,
        Move
    }
}
