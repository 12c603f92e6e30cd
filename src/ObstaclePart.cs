/*
 * Keeps a contact count for each obstacle in a shared static registry. When a new collision finds
 * that the total across all registered obstacles is above 25, it briefly disables this obstacle's
 * collider and knocks it away. OnEnable and OnDisable add the instance to allObstacles and remove
 * it. Start caches the collider and body that the enter handler uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstaclePart : MonoBehaviour
{
    public int countContact;
    public static List<ObstaclePart> allObstacles = new List<ObstaclePart>();

    new Collider2D collider;
    Rigidbody2D body;

	void Awake ()
    {
		
	}
	
    void Start()
    {
        collider = GetComponent<Collider2D>();
        body = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D col)
    {

        if ( GetCountContacts() > 25 )
        {
            collider.enabled = false;
            countContact = 0;
            StartCoroutine( DelayEnableCollider() );
            Vector2 a = new Vector2(-3, 8) * body.mass;
            // The impulse is 30% of the first contact's relative velocity plus (-3, 8) scaled by
            // mass; for example, mass 2 adds (-6, 16).
            body.AddForce(col.GetContact(0).relativeVelocity * 0.3f + a, ForceMode2D.Impulse);
        }
    }
    void OnCollisionStay2D(Collision2D col)
    {
        // Holds only the contact count of the most recent colliding pair, overwriting it rather
        // than adding up counts across partners.
        countContact = col.contactCount;
    }
    void OnCollisionExit2D(Collision2D col)
    {
        countContact = 0;
    }


    IEnumerator DelayEnableCollider()
    {
        // The collider comes back after half a second.
        yield return new WaitForSeconds(0.5f);
        collider.enabled = true;
    }

    void OnEnable()
    {
        allObstacles.Add(this);
    }

    void OnDisable()
    {
        countContact = 0;
        allObstacles.Remove(this);
    }

    public static int GetCountContacts()
    {
        var countC = 0;
        for (int i = 0; i < allObstacles.Count; i++)
        {
            countC += allObstacles[i].countContact;
        }
        return countC;
    }
}
