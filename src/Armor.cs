/*
 * Armor plate that loses endurance to bullet damage and to ground hits (1 each). When endurance
 * runs out, it breaks its joint, leaves its parent, is pushed along its up direction and stops
 * simulating five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Armor : MonoBehaviour
{
    private FixedJoint2D fj2d;
    private Rigidbody2D rb2d;
    [SerializeField]
    private int endurance = 30;
    void Start()
    {
        fj2d = GetComponent<FixedJoint2D>();
        rb2d = GetComponent<Rigidbody2D>();
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("BULLET"))
        {
            Damage(col.gameObject.GetComponent<Bullet>().damage);
        }else if (col.gameObject.CompareTag("GROUND"))
        {
            Damage(1);
        }
    }

    void Damage(int dmg)
    {
        endurance -= dmg;
        // A plate already thrown off has no parent, so later hits do not throw it again.
        if (endurance <= 0 && transform.parent)
        {
            Destroy(fj2d);
            transform.parent = null;
            // Scaling by mass keeps the push speed the same for any plate mass, and dividing by
            // Time.timeScale makes the force larger while time is slowed.
            rb2d.AddForce(transform.up * 300 * rb2d.mass / Time.timeScale);
            StartCoroutine(DelayDisablePhysics());
        }
    }

    IEnumerator DelayDisablePhysics()
    {
        yield return new WaitForSeconds(5);
        rb2d.GetComponent<Collider2D>().enabled = false;
        rb2d.simulated = false;
    }
}
