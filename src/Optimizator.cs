/*
 * Every half second, scans all Rigidbody2D objects and attaches a CollisionContactCounter to each
 * one that is active, simulated and has a Collider2D, then prints the shared contact total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Optimizator : MonoBehaviour
{
	void Start () 
	{
		StartCoroutine(CheckActiveRigidbody());
	}
	
	IEnumerator CheckActiveRigidbody()
	{
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            int i = 0;
            foreach (Rigidbody2D rb in FindObjectsOfType<Rigidbody2D>())
            {
                if (rb)
                {
                    // Checking for an existing counter keeps each body to a single counter across
                    // repeated scans.
                    if (rb.gameObject.activeSelf && rb.simulated && rb.GetComponent<Collider2D>() && ! rb.GetComponent<CollisionContactCounter>() )
                    {
                        rb.gameObject.AddComponent<CollisionContactCounter>();
                    }
                }
            }
            print("колууумус - " + CollisionContactCounter.value);
        }
	}
}
