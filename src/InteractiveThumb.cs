/*
 * Base for a world marker that has a UI object on the InteractiveCanvas while shown. Awake
 * registers it with attachedObject and removes any SphereCollider, keeping its radius; Start adds
 * a trigger sphere of that radius back after the next physics step. Show finds the canvas, creates
 * the UI object once, lets the subclass wire it and applies the canvas alpha; Hide calls
 * OnThumbDestroyed only if the canvas actually held the object.
 */
using UnityEngine;
using System.Collections;

public abstract class InteractiveThumb : MonoBehaviour
{
    public GameObject prefab;
    [Space]
    public InteractiveObject attachedObject;

    protected InteractiveCanvas canvas;
    protected GameObject thumbObject;

    public bool IsVisible
    {
        get;
        private set;
    }

    public Transform selfTransform
    {
        get;
        private set;
    }

    float colliderRadius;
    protected virtual void Awake()
    {
        selfTransform = transform;
        if (attachedObject)
            attachedObject.AttachThumb(this);

        SphereCollider sphere = GetComponent<SphereCollider>();
        // Without a SphereCollider the radius defaults to 0.1.
        colliderRadius = sphere ? sphere.radius : 0.1f;
        if (sphere)
            Destroy(sphere);
    }

    protected virtual void OnEnable()
    {

    }
    protected virtual void Start()
    {
        StartCoroutine(UpdateCollider());
    }
    protected virtual void OnDisable()
    {

    }
    public virtual void OnInteract()
    {
        if (attachedObject)
            attachedObject.Interact();
    }

    public void Show()
    {
        canvas = FindObjectOfType<InteractiveCanvas>();
        if (canvas && !canvas.IsThumbShown(this))
        {
            thumbObject = canvas.ShowInteractive(this, prefab);
            OnThumbCreated(thumbObject);
            // A new thumb starts at the canvas's current alpha, so it matches the others even in
            // the middle of a fade.
            SetAlpha(canvas.interactiveUIAlpha);
        }
    }

    public void Hide()
    {
        if (canvas && canvas.DestroyInteractive(this))
        {
            OnThumbDestroyed();
        }
    }

    public void SetVisible(bool visible)
    {
        IsVisible = visible;
        OnVisibleStateChanged(visible);
    }

    protected virtual void OnVisibleStateChanged(bool visible)
    {
        if (thumbObject)
            thumbObject.gameObject.SetActive(visible);
    }

    protected abstract void OnThumbCreated(GameObject thumb);
    protected abstract void OnThumbDestroyed();

    IEnumerator UpdateCollider()
    {
        // If a SphereCollider is already present after the physics step, none is added and the
        // stored radius is not applied.
        yield return new WaitForFixedUpdate();
        if (gameObject.GetComponent<SphereCollider>() == null)
        {
            SphereCollider col = gameObject.AddComponent<SphereCollider>();
            col.isTrigger = true;
            col.radius = colliderRadius;
        }
    }

    public virtual void SetAlpha(float alpha)
    {
    }
}
