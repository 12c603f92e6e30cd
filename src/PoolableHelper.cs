/*
 * When destroyed, removes its GameObject from the pool list it was assigned to.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolableHelper : MonoBehaviour
{
    public List<GameObject> poolWithThisObject;


    void OnDestroy()
    {
        //чтобы не было null-пулей
        poolWithThisObject.Remove(gameObject);
    }
}
