/*
 * Moves this object last among its siblings on every enable.
 */
using UnityEngine;

public class BringToTop : MonoBehaviour
{
	void OnEnable()
    {
        transform.SetAsLastSibling();
	}
    void Update()
    {
	
	}
}
