/*
 * Holds, for the current scene, the speeds tiles and the robot hand move at, and the robot's
 * animation state, which only SwitchRobotAnimationState changes.
 */
using Assets.Scripts.Enumerators;

namespace Assets.Scripts.GameStateScripts
{
    public class AnimationsManager : SingletonPerSceneMonoBehaviour<AnimationsManager>
    {
        /// <summary>
        /// Cells a second, before a tile's own multiplier.
        /// </summary>
        public float TilesMoveAnimationSpeed;
        /// <summary>
        /// Cells a second for the hand; HandMovement divides it by the path length each frame.
        /// </summary>
        public float RobotHandMoveAnimationSpeed;

        public RobotAnimState RobotAnimationState { get; private set; }

        public void SwitchRobotAnimationState(RobotAnimState state)
        {
            RobotAnimationState = state;
        }
    }
}
