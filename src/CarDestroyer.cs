/*
 * Destroys a parent object that has a Car on entering this trigger, and parentless colliders
 * tagged CAR_PREVIEW.
 */
using UnityEngine;

public class CarDestroyer : MonoBehaviour
{
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.parent)
        {
            if (col.transform.parent.GetComponent<Car>())
            {
                Destroy(col.transform.parent.gameObject);
            }
        }else
        if (col.CompareTag("CAR_PREVIEW"))
        {
            Destroy(col.gameObject);
        }
    }
}
