using UnityEngine;

/// <summary>
/// The player's robot. Its animation state is kept by AnimationsManager.
/// </summary>
public class RobotBehaviour : MonoBehaviour
{
}
