/*
 * Makes a lamp flicker by switching all children off and on twice with short random gaps, then
 * waiting 1 to 5 s and repeating for as long as the coroutine started in Start runs.
 */
using UnityEngine;
using System.Collections;

public class BrokenLamp : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		StartCoroutine("Blinking");
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	IEnumerator Blinking()
	{
		while(true)
		{
			foreach(Transform child in transform)
				child.gameObject.SetActive(false);
			// Each of the three short gaps is at most 0.2 s, so one flicker burst lasts at most
			// 0.6 s.
			yield return new WaitForSeconds(Random.Range(0f, 0.2f));
			foreach(Transform child in transform)
				child.gameObject.SetActive(true);
			yield return new WaitForSeconds(Random.Range(0f, 0.2f));
			foreach(Transform child in transform)
				child.gameObject.SetActive(false);
			yield return new WaitForSeconds(Random.Range(0f, 0.2f));
			foreach(Transform child in transform)
				child.gameObject.SetActive(true);

			yield return new WaitForSeconds(Random.Range(1f, 5f));
		}
	}
}
