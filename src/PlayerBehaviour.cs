/*
 * Uses its sphere collider, sized to radius in Awake, to show thumbs on the interactive layers as
 * the player comes near and hide them when the player leaves. Shown thumbs are kept in a list, so
 * disabling the player hides all of them and clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class PlayerBehaviour : MonoBehaviour
{
    public float radius;
    /// <summary>
    /// ~1 selects every layer except layer 0.
    /// </summary>
    [Space]
    public LayerMask interactiveLayer = ~1;

    List<InteractiveThumb> interactiveThumbs = new List<InteractiveThumb>();

    void Awake()
    {
        GetComponent<SphereCollider>().radius = radius;
    }

    void OnDisable()
    {
        foreach (InteractiveThumb thumb in interactiveThumbs)
            thumb.Hide();
        interactiveThumbs.Clear();
    }

    void OnTriggerEnter(Collider c)
    {
        if (Utilities.IsMaskContainsLayer(interactiveLayer, c.gameObject.layer))
        {
            InteractiveThumb thumb = c.GetComponent<InteractiveThumb>();
            if (thumb)
            {
                thumb.Show();
                interactiveThumbs.Add(thumb);
            }
        }
    }
    void OnTriggerExit(Collider c)
    {
        if (Utilities.IsMaskContainsLayer(interactiveLayer, c.gameObject.layer))
        {
            InteractiveThumb thumb = c.GetComponent<InteractiveThumb>();
            if (thumb)
            {
                thumb.Hide();
                interactiveThumbs.Remove(thumb);
            }
        }
    }
}
