/*
 * While the car is inside this trigger and falling faster than 7.3 units per second, spawns bursts
 * of fly-meat enemies in a ring around it. A burst starts at most once every 0.3 seconds, and only
 * while the shared fly-meat counter is below 8.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class AreaSpawnFlyMeat : MonoBehaviour
{
    [SerializeField]
    GameObject[] enemyFlyMeat;

    Transform car;
    Rigidbody2D carBody;
    bool stayInto;
    /// <summary>
    /// Starts at -10, so no burst can start during roughly the first 10.3 seconds.
    /// </summary>
    float timer = -10f;

    IEnumerator Start()
    {
        yield return null;
        car = FindObjectOfType<Car>().transform;
        carBody = car.GetComponent<Rigidbody2D>();
    }
    void Update()
    {
        timer += Time.deltaTime;

        if (stayInto)
        {
            if (carBody.velocity.y < -7.3f && timer > 0.3f && EnemyFlyMeat.countFlyMeat < 8)
            {
                // Random.Range is evaluated again on each check of the loop condition, so the
                // count per burst varies from 0 to at most 3; a burst that starts at 7 can
                // therefore push the counter past 8.
                for (int i = 0; i < Random.Range(0, 4); i++)
                {
                    Vector2 pointSpawnFlyMeat = (Vector2)car.position + Random.insideUnitCircle * 38;
                    // Resamples until the point is at least 21 units from the car, giving a ring
                    // between 21 and 38 units out.
                    while (Vector2.Distance(car.position, pointSpawnFlyMeat) < 21f)
                    {
                        pointSpawnFlyMeat = (Vector2)car.position + Random.insideUnitCircle * 38;
                    }
                    Instantiate(enemyFlyMeat[Random.Range(0, enemyFlyMeat.Length)], pointSpawnFlyMeat, Quaternion.Euler(0, 0, Random.Range(0, 180)));
                    EnemyFlyMeat.countFlyMeat++;
                }
                timer = 0;
            }
        }

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.parent && col.transform.parent.GetComponent<Car>())
        {
            stayInto = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.transform.parent && col.transform.parent.GetComponent<Car>())
        {
            stayInto = false;
        }
    }
}
