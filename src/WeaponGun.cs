/*
 * Fires bullets automatically while anything on layers 8 to 11, 15 or 21 stays inside its trigger.
 * Update counts timeRate down, and each trigger stay starts a Fire coroutine that waits a random
 * delay of up to 0.1 s, then shoots only if the countdown has passed and resets it to rateOfFire.
 * Each bullet is disabled 0.8 s after launch.
 */
using System.Collections;
using UnityEngine;

public class WeaponGun : MonoBehaviour
{
    [SerializeField] private GameObject bullet;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private Animator animatorFlash;
    [Space(5)]
    [SerializeField] private AudioClip shot;
    [SerializeField] private float rateOfFire = 1;
    private float timeRate;
    private Rigidbody2D bodyCar;
  
    private void Start()
    { 
        timeRate = rateOfFire;
        bodyCar = transform.parent.GetComponent<Rigidbody2D>();
    }
    
    private void Update()
    {
        timeRate -= Time.deltaTime;
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        GameObject go = col.gameObject;
        if ((go.layer >= 8 && go.layer <= 11) || go.layer == 15 || go.layer == 21)
        {
            StartCoroutine(Fire());
        }
    }

    private IEnumerator Fire()
    {
        // Many coroutines can be queued; the first to pass the check resets timeRate, so the rest
        // do nothing until the next cooldown.
        yield return new WaitForSeconds(Random.Range(0,0.1f));
        if (timeRate < 0)
        {
            GameObject b = Instantiate(bullet, spawnPoint.position, transform.rotation);
            Vector3 speedCar = new Vector2(bodyCar.velocity.x, 0);
            // The impulse of 180 is divided by the time scale, so at scale 0.125 it becomes 1440;
            // the car's horizontal speed is added on top.
            b.GetComponent<Rigidbody2D>().AddForce(b.transform.right * (180 / Time.timeScale) + speedCar , ForceMode2D.Impulse);
            timeRate = rateOfFire;
            StartCoroutine(DelayDestroyer(b));
            animatorFlash.Play("Splash");
            if (SoundsManager.enabled)
            {
                SoundsManager.CreateSound3D(transform, shot).volume = 0.85f;
            }
        }
    }

    private IEnumerator DelayDestroyer(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        // Skips bullets that were already destroyed.
        if (go)
        {
            go.GetComponent<BulletPlayer>().Disable();
        }
    }
}
