/*
 * Pins the object's z coordinate to zero every physics step and leaves x and y unchanged.
 */
using UnityEngine;

public class AudioListenerHelper : MonoBehaviour
{
    

	void FixedUpdate ()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);	
	}
}
