/*
 * Handles an enemy bullet's hit: it hides the bullet, stops its physics, spawns sparks and a
 * capped metal sound by what it hit, then destroys it after 1 s. The collider turns on one frame
 * after spawn, and an unhit bullet is destroyed after 5 s.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [HideInInspector] public int damage = 1;
    [HideInInspector] public Transform gun; //пушка

    [SerializeField] private GameObject sparkMetall;
    [SerializeField] private GameObject sparkStickman;
    [SerializeField] private GameObject sparkGround;
    [Space(5)]
    [SerializeField] private AudioClip[] metalKicks;

    private AudioSource sound;

    private static List<AudioSource> sounds = new List<AudioSource>();
    
    IEnumerator Start()
    {
        yield return null;
        GetComponent<Collider2D>().enabled = true;
        // The 5 s timer runs whether or not the bullet hits; a hit destroys it sooner, and Unity
        // stops the object's coroutines when it is destroyed.
        StartCoroutine(DelayDestr(5));
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Contacts within 3.8 units of the gun do nothing here, so the bullet keeps flying.
        if(Vector2.Distance(gun.position, transform.position) > 3.8f)
        {
            StartCoroutine(DelayDestr(1));
            GetComponent<Rigidbody2D>().simulated = false;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<Collider2D>().enabled = false;
            // Layers 12 and 13 get metal sparks parented to the hit object, so they move with it.
            if (col.gameObject.layer == 12 || col.gameObject.layer == 13)
            {
                Instantiate(sparkMetall, col.transform).transform.position = col.GetContact(0).point;

                // The static list caps concurrent hit sounds at 10; OnDestroy removes this
                // bullet's entry.
                if (sounds.Count < 10)
                {
                    sound = SoundsManager.CreateSound3D(transform, metalKicks[Random.Range(0, metalKicks.Length)]);
                    sounds.Add(sound);
                }
            }
            else
            {
                if (col.gameObject.CompareTag("MEAT"))
                {
                    Instantiate(sparkStickman, col.transform).transform.position = col.GetContact(0).point;
                } else
                if (col.gameObject.CompareTag("GROUND"))
                {
                    // Ground sparks are placed in world space, not parented.
                    Instantiate(sparkGround, col.GetContact(0).point, Quaternion.identity);
                }
            }

        }

    }

    IEnumerator DelayDestr(float delay = 1)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Also reached when the scene ends first, so no entry outlives its bullet.
        sounds.Remove(sound);
    }


    

 
}
