/*
 * When a Player-tagged collider enters, marks itself triggered, deactivates itself and sends
 * CheckpointTriggered to its parent.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public bool isTriggered;

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            isTriggered = true;
            gameObject.SetActive(false);              
            transform.parent.SendMessage("CheckpointTriggered");
        }
    }
}
