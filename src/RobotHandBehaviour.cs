using System;
using System.Collections;
using Assets.Scripts.Enumerators;
using Assets.Scripts.GameStateScripts;
using UnityEngine;

/// <summary>
/// The robot hand of a hand node. It is hidden until a movement shows it.
/// </summary>
public class RobotHandBehaviour : MonoBehaviour
{
    public Transform HandRendererTransform
    {
        get { return GetComponentInChildren<Renderer>().transform; }
    }

    public Coroutine HandMovementCoroutine(TileActionAnimationType animationType, TileBehaviourHandNode handNode, Action onFinished, Vector3 targetPosition)
    {
        // A hidden object runs no coroutine, so the hand is shown first.
        gameObject.SetActive(true);
        return StartCoroutine(HandMovement(animationType, handNode, onFinished, targetPosition));
    }

    private IEnumerator HandMovement(TileActionAnimationType animationType, TileBehaviourHandNode handNode, Action onFinished, Vector3 targetPosition)
    {
        Vector2 startPosition = transform.position;
        var distance = (Vector2) targetPosition - startPosition;
        var length = Mathf.Abs(distance.x) + Mathf.Abs(distance.y);
        var progress = 0f;

        while (progress < 1f)
        {
            yield return null;
            // Speed is in cells a second. A zero length gives infinity, which ends at once.
            progress += AnimationsManager.Instance.RobotHandMoveAnimationSpeed * Time.deltaTime / length;
            var position = Vector2.Lerp(startPosition, targetPosition, progress);
            transform.position = new Vector3(position.x, position.y, targetPosition.z);
        }

        if (animationType == TileActionAnimationType.ArmExtend)
        {
            handNode.ArmWasExtended = true;
        }

        onFinished();
    }

    public void HideHand()
    {
        gameObject.SetActive(false);
    }

    public void SetParentTileBehaviour(TileBehaviourHandNode handNode)
    {
        transform.SetParent(handNode.transform);
    }
}
