/*
 * Attached to each physical part of an enemy body, it tracks contacts across every active part
 * through a static registry and reacts to hits. OnEnable and OnDisable keep allSticks current, the
 * collision stay and exit callbacks record each part's contact count, and GetCountContacts sums
 * them. A hard hit spawns pooled blood taken from the owning enemy's list, and when total contacts
 * grow too high a part briefly drops its collider and is pushed upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickPart : MonoBehaviour
{
    public Enemy enemy;
    public static List<StickPart> allSticks = new List<StickPart>();
    public static int countContactStick;
    public static int countExitContact;
    public List<StickPart> sticks = new List<StickPart>();
    public int countContact;
    private int countBloods;
    private bool isDriver;
    private Collider2D collider;
    private Collider2D[] colliders;
    private Rigidbody2D body;

    private void Awake()
    {

    }
    private void Start()
    {
        // Requires enemy to be assigned; countBloods bounds the random blood pick below.
        countBloods = enemy.bloods.Length;
        collider = GetComponent<Collider2D>();
        body = GetComponent<Rigidbody2D>();
        // The appended hash code makes each part's object name distinct.
        gameObject.name += "---" + GetHashCode();
        if (enemy.name == "Enemy Driver")
        {
            isDriver = true;
        }
        colliders = GetComponents<Collider2D>();
    }

    private void OnEnable()
    {
        allSticks.Add(this);
    }

    private void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        // Once more than 25 contacts are summed over all parts, this part disables its collider
        // for half a second, clears its own count and takes an impulse of 30% of the contact's
        // relative velocity plus 18 upward.
        if (GetCountContacts() > 25)
        {
            collider.enabled = false;
            countContact = 0;
            StartCoroutine(DelayEnableCollider());
            body.AddForce(col.GetContact(0).relativeVelocity * 0.3f + new Vector2(0,18), ForceMode2D.Impulse);
        }
        // Blood needs an impact speed above 8 and fewer than 138 live blood systems; the spawned
        // copy lives for the effect's duration plus its longest particle lifetime.
        if (col.relativeVelocity.magnitude > 8 && Blood.countParticleSys < 138)
        {
            GameObject blood = enemy.bloods[Random.Range(0, countBloods)];
            ParticleSystem ps = blood.GetComponent<ParticleSystem>();
            float _duration = ps.main.duration;
            _duration += ps.main.startLifetime.constantMax;
            if (col.gameObject.CompareTag("CAR") || col.gameObject.CompareTag("BULLET_PLAYER"))
            {
                PoolObjects.Spawn(blood, transform, transform.position, time: _duration);
                // Only hits from the car or player bullets add to the damaged-part tally.
                UI.ui.countDamagedPart++;
            }
            else if (col.gameObject.CompareTag("BULLET") || col.gameObject.layer == 22)
            {
                PoolObjects.Spawn(blood, transform, transform.position, time: _duration); 
            }
        }
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        // Overwritten by each collision callback, so with several touching colliders it holds the
        // last count reported.
        countContact = col.contactCount;
    }

    private IEnumerator DelayEnableCollider()
    {
        yield return new WaitForSeconds(0.5f);
        collider.enabled = true;
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        countContact = 0;
    }

    private void OnDisable()
    {
        allSticks.Remove(this);
        countContact = 0;
    }

    public static int GetCountContacts()
    {
        int countContacts = 0;
        for (int i = 0; i < allSticks.Count; i++)
        {
            countContacts += allSticks[i].countContact;
        }
        return (countContacts);
    }
}
