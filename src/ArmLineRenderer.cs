using UnityEngine;

/// <summary>
/// The arm drawn between the robot hand and its anchor on the tile.
/// </summary>
public class ArmLineRenderer : MonoBehaviour
{
    public Transform MyPoint1;
    public Transform MyPoint2;
}
