/*
 * Hides every enemy, destructible obstacle and tower that lies inside this box when the scene
 * starts. It shows them all again once a car part enters the trigger, so those objects stay
 * inactive until the car reaches the area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ActivatorObjects : MonoBehaviour
{
    [SerializeField] List<GameObject> objects;
    IEnumerator Start()
    {
        GetComponent<Collider2D>().enabled = false;
        yield return null;
        GetComponent<Collider2D>().enabled = true;
        // The overlap box is built from the transform position, the collider size and the z
        // rotation only, so the collider offset and scale do not change the area searched.
        Collider2D[] col = Physics2D.OverlapBoxAll(transform.position, GetComponent<BoxCollider2D>().size, transform.localRotation.eulerAngles.z);
        foreach (var item in col)
        {
            if (item.GetComponent<Enemy>() || item.GetComponent<DestructabaleObstacle>() || item.GetComponent<Tower>())
            {
                objects.Add(item.gameObject);
                item.gameObject.SetActive(false);
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.parent && col.transform.parent.GetComponent<Car>())
        {
            foreach (var item in objects)
            {
                item.SetActive(true);
            }
        }
    }
}
