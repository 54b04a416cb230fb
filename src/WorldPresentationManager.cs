/*
 * Scene holder of the robot, reachable through Instance once awake.
 */
using Assets.Scripts.GameStateScripts;

public class WorldPresentationManager : SingletonPerSceneMonoBehaviour<WorldPresentationManager>
{
    public RobotBehaviour Robot;
}
