/*
 * Fades out and destroys a player bullet once it is more than 28 units from the static car
 * transform, which other code must set before Update runs. Disable also serves outside callers and
 * turns off both colliders at once.
 */
using System.Collections;
using UnityEngine;

public class BulletPlayer : MonoBehaviour
{
    public static Transform car;

    void Start()
    {

    }

    void Update()
    {
        if(Vector2.Distance(car.position, transform.position) > 28)
        {
            Disable();
        }
    }
    public void Disable()
    {
        // Fades once: disabling the script stops Update from calling this again every frame.
        if (!enabled)
        {
            return;
        }
        enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
        StartCoroutine(SmoothFade());
    }

    /// <summary>
    /// Alpha drops 0.03 per frame from 1, so about 34 frames are drawn (1 down to 0.01); the trail
    /// also loses 0.001 s per frame. It waits 1 s after the fade, then destroys the bullet.
    /// </summary>
    IEnumerator SmoothFade()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        GetComponentInChildren<ParticleSystem>().Stop();
        TrailRenderer tr = GetComponent<TrailRenderer>();
        float alpha = 1;

        while (alpha > 0)
        {
            tr.time -= 0.001f;
            Color c = sr.color;
            c.a = alpha;
            sr.color = c;
            yield return null;
            alpha -= 0.03f;
        }

        yield return new WaitForSeconds(1);

        Destroy(gameObject);
    }

    
}
