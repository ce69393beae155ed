/*
 * Keeps one UI object per shown thumb, created from a prefab under container and keyed by the
 * thumb, and moves each one to its thumb's screen position every LateUpdate. It also fades a
 * shared alpha: SetInteractiveUIVisible fades to a fixed shown or hidden level, and
 * HighlightInteractiveElements fades up, holds, then fades back. Each fade step pushes the alpha
 * to every shown thumb, and interactiveUIAlpha keeps the latest value for thumbs shown later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Canvas))]
public class InteractiveCanvas : MonoBehaviour
{
    const float MIN_ALPHA = 0.01f;
    const float MAX_ALPHA = 0.8f;

    const float FADE_TIME = 0.5f;
    const float HIGHLIGHT_TIME = 7f;

    [Space]
    public float interactiveUIAlpha = MIN_ALPHA;

    public GameObject defaultPrefab;
    [Space]
    public Transform container;

    Dictionary<InteractiveThumb, RectTransform> objects = new Dictionary<InteractiveThumb, RectTransform>();

    bool highlighted;

    Canvas canvas;

    Camera activeCamera;
    Transform cameraTransform;

    void Awake()
    {
        canvas = GetComponent<Canvas>();
    }
    void OnEnable()
    {
       
    }
    void OnDisable()
    {
        StopAllCoroutines();
        highlighted = false;
    }

    Vector3 position;

    public bool IsThumbShown(InteractiveThumb interactive)
    {
        return objects.ContainsKey(interactive);
    }
    public GameObject ShowInteractive(InteractiveThumb interactive, GameObject prefab = null)
    {
        // Showing a thumb that is already shown returns its existing object and creates no second
        // one.
        if (IsThumbShown(interactive))
            return objects[interactive].gameObject;

        GameObject instance = Instantiate(prefab ? prefab : defaultPrefab, container);
        objects.Add(interactive, instance.GetComponent<RectTransform>());
        return instance;
    }
    public bool DestroyInteractive(InteractiveThumb interactive)
    {
        // Returns false when the thumb was not shown, so Hide can tell whether to run its cleanup.
        if (objects.ContainsKey(interactive))
            Destroy(objects[interactive].gameObject);
        return objects.Remove(interactive);
    }
    void LateUpdate()
    {
        Camera camera = GetActiveCamera();
        foreach (InteractiveThumb ui in objects.Keys)
        {
            RectTransform rect = objects[ui];

            position = camera.WorldToScreenPoint(ui.selfTransform.position);
            // Points behind the camera still project to a screen position, so those thumbs are
            // moved to twice the screen height, above the visible screen.
            if (Vector3.Dot(cameraTransform.forward, ui.selfTransform.position - cameraTransform.position) < 0)             
                position.y = Screen.height * 2;            
            rect.transform.position = position;
        }
    }

    public void SetInteractiveUIVisible(bool visible)
    {
        // Stopping all coroutines cancels any running fade or highlight, and clearing highlighted
        // lets a later highlight start again.
        StopAllCoroutines();
        highlighted = false;
        StartCoroutine(SetInteractiveCanvasAlpha(interactiveUIAlpha, visible ? MAX_ALPHA : MIN_ALPHA, FADE_TIME));
    }
    public void HighlightInteractiveElements()
    {
        // A highlight request made while one is running is ignored, not restarted.
        if(!highlighted)
            StartCoroutine(HighlightAlphaProcess(FADE_TIME, HIGHLIGHT_TIME));
    }

    IEnumerator HighlightAlphaProcess(float fadeTime = FADE_TIME, float delayTime = HIGHLIGHT_TIME)
    {
        highlighted = true; 
        yield return null;

        // The highlight always starts from MIN_ALPHA, whatever the current alpha is, and ends
        // there.
        yield return SetInteractiveCanvasAlpha(MIN_ALPHA, MAX_ALPHA, fadeTime);

        yield return new WaitForSeconds(delayTime);

        yield return SetInteractiveCanvasAlpha(MAX_ALPHA, MIN_ALPHA, fadeTime);

        highlighted = false;
        yield return null;
    }
    IEnumerator SetInteractiveCanvasAlpha(float from, float to, float fadeTime = FADE_TIME)
    {
        float timer = 0f;
        while (timer <= fadeTime)
        {
            // Example: with fadeTime 0.5, at timer 0.25 a fade from 0.01 to 0.8 gives 0.01 + 0.79
            // × 0.5 = 0.405.
            interactiveUIAlpha = Mathf.Lerp(from, to, timer / fadeTime);            
            foreach (InteractiveThumb thumb in objects.Keys)
                thumb.SetAlpha(interactiveUIAlpha);

            yield return new WaitForSeconds(Time.deltaTime);
            timer += Time.deltaTime;
        }
        // The loop's last fraction may fall short of 1, so the fade ends on its target value.
        interactiveUIAlpha = to;
        foreach (InteractiveThumb thumb in objects.Keys)
            thumb.SetAlpha(interactiveUIAlpha);
    }
    Camera GetActiveCamera()
    {
        // The cached camera is looked up again when it has been destroyed, disabled or
        // deactivated, and cameraTransform is refreshed with it.
        if (activeCamera == null || !activeCamera.enabled || !activeCamera.gameObject.activeSelf || !activeCamera.gameObject.activeInHierarchy)
        {
            activeCamera = FindObjectOfType<Camera>();
            cameraTransform = activeCamera.transform;
        }
        return activeCamera;
    }
}
