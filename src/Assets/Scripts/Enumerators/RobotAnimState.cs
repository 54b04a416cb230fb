/*
 * The robot's animation states, which AnimationsManager keeps and switches between.
 */
namespace Assets.Scripts.Enumerators
{
    public enum RobotAnimState
    {
        Idle,
        Pulling
    }
}
