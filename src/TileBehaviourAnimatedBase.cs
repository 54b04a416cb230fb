/*
 * Adds an Animator-driven activation to a grabbable tile. A grab plays the grab sound and starts a
 * delay coroutine. If the tile is still grabbed when the delay ends, it sets the "activated"
 * Animator flag, starts an idle sound loop and raises AnimationFinished. Letting go or resetting
 * the tile clears the flag state and stops that loop through the stored stop action.
 */
using System;
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Animator))]
public class TileBehaviourAnimatedBase : TileBehaviourBase
{
    [Header("Animated behaviour audio clips")]
    [SerializeField]
    protected AudioClip[] ActivationClip;
    [SerializeField]
    protected AudioClip[] DeactivationAudioClip;
    [SerializeField]
    protected AudioClip IdleAudioClip;
    /// <summary>
    /// Seconds between the grab and Activate; a let-go inside this window cancels activation
    /// through the Grabbed check.
    /// </summary>
    [SerializeField]
    protected float ActivationDelay;

    [Header("Animated behaviour parameters")]
    [SerializeField]
    protected bool DeactivateOnLetGo = true;

    protected Animator Animator;
    /// <summary>
    /// Stop callback for the idle loop started in Activate; it is null while no loop runs, and it
    /// is invoked and cleared on let-go and on reset.
    /// </summary>
    protected Action IdleLoopStopAction;

    protected bool Grabbed;
    private Coroutine ActivationDelayCoroutine;

    protected override void Awake()
    {
        Animator = GetComponent<Animator>();
        base.Awake();
    }
    /// <summary>
    /// The base OnGrab is not called, so AnimationFinished is not raised here; it is raised only by
    /// Activate once the delay passes. The returned coroutine is the delay itself.
    /// </summary>
    protected override Coroutine OnGrab()
    {
        Grabbed = true;
        PlaySound(GrabAudioClip);
        // A delay still pending from an earlier grab is stopped, so that grab does not activate too.
        if (ActivationDelayCoroutine != null)
        {
            StopCoroutine(ActivationDelayCoroutine);
        }

        ActivationDelayCoroutine = StartCoroutine(ActivationDelayed());
        return ActivationDelayCoroutine;
    }

    protected override Coroutine OnLetGo()
    {
        // The base OnLetGo runs last and plays the let-go sound and raises AnimationFinished.
        Animator.SetBool("activated", false);
        Grabbed = false;
        if (IdleLoopStopAction != null)
        {
            IdleLoopStopAction();
            IdleLoopStopAction = null;
        }

        return base.OnLetGo();
    }

    /// <summary>
    /// Activation is skipped when OnLetGo or OnTileReset has cleared Grabbed during the wait.
    /// </summary>
    private IEnumerator ActivationDelayed()
    {
        yield return new WaitForSeconds(ActivationDelay);
        if (Grabbed)
        {
            Activate();
        }

        yield break;
    }

    protected virtual void Activate()
    {

        // Any earlier stop action is overwritten here, so only the newest idle loop can be stopped
        // through IdleLoopStopAction.
        IdleLoopStopAction = LoopSound(IdleAudioClip);

        PlaySound(ActivationClip);
        Animator.SetBool("activated", true);

        CallAnimationFinishedEvent();

    }

    protected override void OnTileReset()
    {
        Grabbed = false;
        // Rebind returns the Animator to its default state, which also drops the "activated" flag.
        Animator.Rebind();

        if (IdleLoopStopAction != null)
        {
            IdleLoopStopAction();
            IdleLoopStopAction = null;
        }

        base.OnTileReset();
    }
}
