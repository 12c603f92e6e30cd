/*
 * Keeps a breakable tower frozen until the car enters its trigger, and then lets its pieces fall.
 * Entry also starts CheckParts, which hides pieces left far behind and finally the whole tower.
 * Entry plays one random sound per tower. A static counter shared by every tower limits these to
 * 15 at once and is released when the sound ends or the tower is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour {

    [SerializeField]
    private AudioClip[] sounds;

    private Rigidbody2D[] bodyes;
    private Transform car;
    private int countDisableParts;
    private bool soundCreated;
    private bool soundCounted;
    /// <summary>
    /// Shared by all towers. It counts sounds still playing.
    /// </summary>
    private static int countSounds;

    private void Start()
    {
        // Needs a Car in the scene when the tower starts.
        car = FindObjectOfType<Car>().transform;
        bodyes = GetComponentsInChildren<Rigidbody2D>();
        foreach(Rigidbody2D rb in bodyes)
        {
            // Pieces stay out of physics until the car arrives.
            rb.simulated = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("CAR"))
        {
            foreach (Rigidbody2D rb in bodyes)
            {
                rb.simulated = true;
            }
            StartCoroutine(CheckParts());
            if (SoundsManager.enabled)
            {
                if (!soundCreated)
                {
                    // Skipped entirely when 15 tower sounds are already counted, and this tower
                    // then never tries again.
                    if (countSounds < 15)
                    {
                        var sound = SoundsManager.CreateSound(transform, sounds[Random.Range(0, sounds.Length)], false);
                        sound.priority = 35;
                        StartCoroutine(DecreaseCountSounds(sound.clip.length));
                        countSounds++;
                        soundCounted = true;
                        soundCreated = true;
                    }
                }
            }
        }   
    }

    IEnumerator CheckParts()
    {
        // The random start staggers the checks of different towers.
        yield return new WaitForSeconds(Random.Range(0.1f, 1.5f));
        while (true)
        {
            foreach (Rigidbody2D rb in bodyes)
            {
                Vector3 pos = rb.transform.position;
                // Only pieces whose x is less than the car's are considered.
                if (pos.x < car.position.x)
                {
                    // Yields between pieces, so one pass over n pieces takes at least n frames.
                    yield return null;
                    // Already-hidden pieces are skipped, so each piece adds to countDisableParts
                    // only once.
                    if (rb.gameObject.activeSelf)
                    {
                        if (Vector2.Distance(rb.transform.position, car.position) > 88)
                        {
                            rb.gameObject.SetActive(false);
                            countDisableParts++;
                            yield return null;
                        }
                    }
                }
                yield return null;
            }
            // Once every piece is hidden, the tower deactivates itself, which stops this loop and
            // runs OnDisable.
            if (countDisableParts == bodyes.Length)
            {
                gameObject.SetActive(false);
            }
            yield return null;
        }
    }

    IEnumerator DecreaseCountSounds(float delay)
    {
        yield return new WaitForSeconds(delay);
        countSounds--;
        // Cleared so that OnDisable does not decrement the counter a second time.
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
