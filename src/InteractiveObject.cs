/*
 * Base for objects that run a timed interaction. Interact starts a coroutine that calls
 * StartInteraction, invokes onInteract, runs the subclass's InteractionProcess to its end and then
 * calls FinishInteraction; the base Start and Finish raise the state event with true and false.
 * Subclasses call base in those overrides so the event still fires. Disabling stops the coroutine,
 * so FinishInteraction does not run for an interaction that is cut short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public abstract class InteractiveObject : MonoBehaviour
{
    public delegate void InteractionStateDelegate(bool isOnInteraction);

    public float time = 1f;

    public event InteractionStateDelegate onInteractionStateChanged;

    [Space]
    public UnityEvent onInteract;

    protected List<InteractiveThumb> attachedThumbs = new List<InteractiveThumb>();

    protected virtual void OnDisable()
    {
        StopAllCoroutines();
    }
    public virtual void Interact()
    {
        StartCoroutine(InteractionCoroutine(time));
    }
    IEnumerator InteractionCoroutine(float interactionTime)
    {                     
        StartInteraction();
        onInteract.Invoke();
        yield return InteractionProcess();
        FinishInteraction();
    }
    protected virtual IEnumerator InteractionProcess()
    {
        yield return null;
    }

    public virtual void StartInteraction()
    {
        if (onInteractionStateChanged != null)
            onInteractionStateChanged(true);
    }
    public virtual void FinishInteraction()
    {
        if (onInteractionStateChanged != null)
            onInteractionStateChanged(false);
    }

    public bool AttachThumb(InteractiveThumb thumb)
    {
        // Returns true only when the thumb was newly added; a duplicate leaves the list unchanged.
        bool contains = attachedThumbs.Contains(thumb);
        if (!contains)
            attachedThumbs.Add(thumb);
        return !contains;
    }
    public bool DetachThumb(InteractiveThumb thumb)
    {
        return attachedThumbs.Remove(thumb);
    }

    public abstract bool IsAvailable();
}
