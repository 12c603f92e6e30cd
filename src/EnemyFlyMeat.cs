/*
 * Runs a flying enemy that is launched at the car when it starts. It aims ahead of the car by a
 * fifth of the car's velocity and adds a random spin. It hides itself once it strays more than 50
 * units from the car. In the meantime, each part in turn is sampled for overlap with layer 12 and
 * pushed right until it is clear. Two static counters are decremented when the enemy is hidden or
 * destroyed, and one of them caps screams at five at a time. A hit from the car or a player bullet
 * removes the animator and hands the body's motion to every part.
 */
using System.Collections;
using UnityEngine;

public class EnemyFlyMeat : Enemy
{
    [SerializeField] private Animator animator;
    [SerializeField] private AudioClip[] flyScreams;
    public static int countFlyMeat = 0;
    private static int countScrems = 0;
    private Transform car;
    private AudioSource scream;
    private bool deactive = false;
    

    public override void Start()
    {
        base.Start(); 
        car = FindObjectOfType<Car>().transform;
        Vector3 targetpos = car.position;
        Vector3 carSpeed = FindObjectOfType<Car>().GetComponent<Rigidbody2D>().velocity;
        // With a car velocity of (10, 0), the aim point lies 2 units ahead of the car.
        targetpos += carSpeed/5f;
        Vector2 force = (targetpos -transform.position);
        // The impulse grows with distance: an offset of (10, 5) becomes (500, 250).
        GetComponent<Rigidbody2D>().AddForce(force * 50f, ForceMode2D.Impulse);
        // The integer overload gives -1, 0 or 1, so the spin is -70, 0 or 70.
        GetComponent<Rigidbody2D>().AddTorque(Random.Range(-1,2) * 70,ForceMode2D.Impulse);
        foreach (Collider2D col in colliders)
        {
            col.density = 5.8f;
        }
        StartCoroutine(CheckCollliders());  
        print(countScrems + " ddfhgbjsjgsj");
        if (SoundsManager.enabled && countScrems < 5)
        {
            scream = SoundsManager.CreateSound3D(transform, flyScreams[Random.Range(0, flyScreams.Length)], false);
            countScrems++;
            StartCoroutine(DelayDecreaseCountScreams(scream.clip.length));
        }        
          
    }
    private void Update()
    {
        if (!deactive)
        {
            // hip comes from Enemy. Distance is measured from it, not from this transform.
            if (Vector2.Distance(car.position, hip.position) > 50f || Vector2.Distance(car.position, hip.position) > 98f)
            {
                gameObject.SetActive(false);
                // countFlyMeat is reduced here, or in OnDestroy for an enemy destroyed while still
                // out.
                countFlyMeat--;
                // This stops the overlap checks and the delayed scream decrease, which is why the
                // scream count is reduced by hand just below.
                StopAllCoroutines();
                deactive = true;
                if (scream)
                {
                    // The scream is only still held here if the delayed decrease has not run,
                    // since StopAllCoroutines has just stopped it.
                    countScrems--;  
                }
                
                
            }
        }
        
    }

    IEnumerator CheckCollliders()
    {
        for (int i = 0; i < colliders.Length; i++) 
        {
            yield return new WaitForSeconds(Random.Range(1, 5f));

            var col = colliders[i].GetComponent<BoxCollider2D>();
            if (col)
            {
                // The box uses the collider's unscaled size at its world position and z angle.
                Collider2D[] cols = Physics2D.OverlapBoxAll(col.transform.position, col.size,col.transform.eulerAngles.z);

                foreach (Collider2D ccol in cols)
                {                  
                    if (ccol && ccol.gameObject.layer == 12)
                    {
                        // The loop waits for this part to be pushed clear before it checks further
                        // overlaps.
                        yield return StartCoroutine(ObserveCollider(col));                      
                    }
                }
            }
            yield return null;
        }                     
    }
    IEnumerator ObserveCollider(BoxCollider2D col)
    {
        int countChecks = 0;
        bool notPoints;
        do
        {
            yield return new WaitForSeconds(0.1f);
            notPoints = true;
            
            
            Collider2D[] cols = Physics2D.OverlapBoxAll(col.transform.position, col.size,col.transform.eulerAngles.z);
                
            foreach (Collider2D ccol in cols)
            {
                
                
                if (ccol && ccol.gameObject.layer == 12)
                {
                    // countChecks reaches 4 on the fifth overlapping sample, so from then on every
                    // part is moved to layer 18.
                    if (countChecks > 3)
                    {
                        for (int i = 0; i < colliders.Length; i++)
                        {
                            colliders[i].gameObject.layer = 18;
                        }
                    }
                        
                    col.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 800f, ForceMode2D.Impulse);
                    countChecks++;
                    notPoints = false;
                    break;
                }
                // This yield is reached only for overlaps that are not on layer 12.
                yield return null;
            }
        } while (!notPoints);
    }
    /// <summary>
    /// The empty override keeps the base class LateUpdate from running.
    /// </summary>
    public override void LateUpdate()
    {
        
    }
    public override void OnTriggerEnter2D(Collider2D col)
    {
        base.OnTriggerEnter2D(col);
        if (col.gameObject.CompareTag("CAR") || col.gameObject.CompareTag("BULLET_PLAYER"))
        {
            // Removing the animator stops it from driving the parts, so the copied velocities
            // below take effect.
            Destroy(animator);
            Vector2 vel = GetComponent<Rigidbody2D>().velocity;
            float velAngular = GetComponent<Rigidbody2D>().angularVelocity;
            foreach (Collider2D col1 in colliders)
            {
                col1.GetComponent<Rigidbody2D>().velocity = vel;
                col1.GetComponent<Rigidbody2D>().angularVelocity = velAngular;
            }
        }
    }

    IEnumerator DelayDecreaseCountScreams(float delay)
    {
        // The slot is released early: a 3 s clip frees it after 2 s.
        yield return new WaitForSeconds(delay/1.5f);
        countScrems--;
        scream = null;
    }

    private void OnDestroy()
    {
        // Destroyed while still out, as when the scene ends: Update and the delayed decrease no
        // longer run, so the count and a scream slot still held are given back here.
        if (!deactive)
        {
            countFlyMeat--;
            // This is a reference check, not Unity's null test, so it asks whether the delayed
            // decrease has already cleared the field, even if the AudioSource object is gone.
            if (!ReferenceEquals(scream, null))
            {
                countScrems--;
            }
        }
    }
}
