/*
 * Spawns spark effects where this body scrapes ground-tagged colliders. A spark appears at a
 * random contact point on every new ground contact. During continued contact, a spark appears only
 * after the cooldown has run out and while the body moves faster than 3 units per second, and each
 * one restarts a 0.5-second cooldown.
 */
using UnityEngine;

public class Spark : MonoBehaviour {
    public GameObject spark;
    private Rigidbody2D rb2d;
    /// <summary>
    /// Starting at 1 blocks sliding sparks for the first second.
    /// </summary>
    private float delay = 1;

	// Use this for initialization
	void Start () {
        rb2d = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
        delay -= Time.deltaTime;
	}

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("GROUND"))
        {
            Vector3 point = col.contacts[Random.Range(0, col.contacts.Length)].point;
            // The spark is parented to this body and then moved to the contact point.
            Instantiate(spark, transform).transform.position = point;
        }
    }
    void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("GROUND"))
        {
            if (delay < 0)
            {
                if (rb2d.velocity.magnitude > 3)
                {
                    Vector3 point = col.contacts[Random.Range(0, col.contacts.Length)].point;
                    Instantiate(spark, transform).transform.position = point;
                    delay = 0.5f;
                }
            }
        }
    }
}
