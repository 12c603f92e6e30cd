/*
 * Makes a breakable obstacle out of child rigidbodies. Start freezes every part, tints them all
 * with one random light shade and, when the obstacle is unrotated, picks a z rotation from
 * Rotates. A trigger hit by a CAR or BULLET_PLAYER collider turns the parts on and pushes them
 * along the hitter's velocity. Timed coroutines then move each part to layer 22 and hide parts far
 * from the car. A static counter shared by all obstacles allows at most 15 break sounds at once.
 */
using System.Collections;
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class DestructabaleObstacle : MonoBehaviour
{
    [SerializeField] private bool useDelay = true;
    [SerializeField] private float amountDestruct = 0.05f;
    [Space(5)] [SerializeField]private int[] Rotates;
    [Space(5)] [SerializeField]private AudioClip[] sounds;
    private Transform car;
    private Rigidbody2D[] bodyes;
    private int countDisableParts;
    private bool soundCreated = false;
    private bool soundCounted;
    private static int countSounds = 0;
    void Start()
    {
        car = FindObjectOfType<Car>().transform;
        bodyes = GetComponentsInChildren<Rigidbody2D>();
        // The float overload is used, so each channel lies in 0.85–1 and the tint only ever
        // darkens the sprites slightly.
        float r = Random.Range(0.85f, 1);
        float g = Random.Range(0.85f, 1);
        float b = Random.Range(0.85f, 1);
        Color colorShade = new Color(r,g,b);
        foreach(Rigidbody2D rb in bodyes)
        {
            
            rb.simulated = false;
            rb.GetComponent<SpriteRenderer>().color = colorShade;
        }

        // A rotation already set in the scene is kept. Only an obstacle left at z = 0 gets a
        // random one, so Rotates needs at least one entry.
        if (Mathf.Approximately(transform.localRotation.eulerAngles.z,0))
        {
            transform.localRotation = Quaternion.Euler(0, 0, Rotates[Random.Range(0, Rotates.Length)]);            
        }

        
    }
    private void OnTriggerEnter2D(Collider2D col) 
    {
        if (col.CompareTag("CAR") || col.CompareTag("BULLET_PLAYER"))
        {
            foreach(Rigidbody2D rb in bodyes)
            {
              
                rb.simulated = true;
                // The hitter must have its own Rigidbody2D. A velocity of (20, 0) with
                // amountDestruct 0.05 gives each part an impulse of (1, 0).
                rb.AddForce(col.GetComponent<Rigidbody2D>().velocity * amountDestruct, ForceMode2D.Impulse);
               
                StartCoroutine(DelaySwitchLayer(rb));
                // Values 0–2 out of 0–9 give each part a 30% chance of being pushed 38 units back
                // on z.
                if (Random.Range(0, 10) < 3)
                {
                    rb.transform.position -= new Vector3(0, 0, 38);
                } 
                
            }
            StartCoroutine(CheckParts());
            // soundCreated keeps this to one sound per obstacle. The static count caps sounds
            // across every obstacle.
            if (SoundsManager.enabled && !soundCreated && countSounds < 15)
            {
                var sound = SoundsManager.CreateSound(transform, sounds[Random.Range(0, sounds.Length)], false);
                sound.priority = 70;
                StartCoroutine(DecreaseCountSounds(sound.clip.length));
                countSounds++;
                soundCounted = true;
                soundCreated = true;
            }
            
            // Turning the trigger off stops later hits from restarting the parts, the coroutines
            // or the sound.
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    IEnumerator CheckParts()
    {
        // A random wait keeps obstacles broken in the same frame from checking their parts
        // together.
        yield return new WaitForSeconds(Random.Range(0.1f,1.5f));
        
        foreach(Rigidbody2D rb in bodyes)
        {
            
            // Only parts still active and more than 88 units from the car are hidden and counted.
            if (rb.gameObject.activeSelf && Vector2.Distance(rb.transform.position, car.position) > 88)
            {
                rb.gameObject.SetActive(false);
                countDisableParts++;
                yield return null;   
            }
            else
            {
                Vector3 posRB = rb.transform.position;
            
                if (posRB.x < car.position.x)
                {
                    yield return null;
                }
            }
           
            yield return null;
          
        }
        
        
                
        // The whole obstacle is hidden only when this single pass has hidden every part.
        if (countDisableParts == bodyes.Length)
        {
             gameObject.SetActive(false);
        }
        yield return null;
    }
    IEnumerator DelaySwitchLayer(Rigidbody2D rb)
    {
        if (useDelay)
        {

            yield return new WaitForSeconds(Random.Range(1.5f, 3.5f));
            
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
        }
        rb.gameObject.layer = 22;
    }
    IEnumerator DecreaseCountSounds(float delay)
    {
        yield return new WaitForSeconds(delay);
        // This releases the slot after the clip's full length. OnDisable releases it instead if
        // the object is hidden first.
        countSounds--;
        soundCounted = false;
    }

    private void OnDisable()
    {
        // Hiding the object or ending its scene stops the delayed decrease, so a sound still
        // counted is released here.
        if (soundCounted)
        {
            countSounds--;
            soundCounted = false;
        }
    }
}
