/*
 * A car part that alternates between the local pose captured in Awake and a target pose on each
 * interaction. StartInteraction flips IsOpened before InteractionProcess runs, so the process
 * reads the new state to choose its direction. It also accepts depended thumbs and reports itself
 * as always available.
 */
using UnityEngine;
using System.Collections;

public class InteractiveCarPart : DependableInteractiveObject
{
    public bool rotateOnInteract;
    public bool moveOnInteract;

    private Quaternion initialRotation;
    private Vector3 initialPosition;
    [Space]
    public Vector3 targetLocalPosition = Vector3.zero;
    public Vector3 targetLocalRotation = Vector3.zero;

    public bool IsOpened
    {
        get;
        internal set;
    }

    public override bool IsAvailable()
    {
        return true;
    }

    void Awake()
    {
        initialPosition = transform.localPosition;
        initialRotation = transform.localRotation;

        IsOpened = false;
    }
    public override void StartInteraction()
    {
        base.StartInteraction();
        IsOpened = !IsOpened;

    }
    protected override IEnumerator InteractionProcess()
    {
        Quaternion targetRotation = IsOpened ? Quaternion.Euler(targetLocalRotation) : initialRotation;
        Vector3 targetPosition = IsOpened ? targetLocalPosition : initialPosition;

        Quaternion initRotation = IsOpened ? initialRotation : Quaternion.Euler(targetLocalRotation);
        Vector3 initPosition = IsOpened ? initialPosition : targetLocalPosition;


        yield return null;

        // Example: with time 1 and 0.02 s frames the pose advances about 2% per step; the last
        // step can pass 1, and Lerp clamps it to the target.
        float timer = 0f;
        while (timer <= time)
        {
            timer += Time.deltaTime;
            if (rotateOnInteract)
                transform.localRotation = Quaternion.Lerp(initRotation, targetRotation, timer / time);
            if (moveOnInteract)
                transform.localPosition = Vector3.Lerp(initPosition, targetPosition, timer / time);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return null;
    }
}
