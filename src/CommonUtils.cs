/*
 * Extension helpers: a sound picker that returns null for every call, and a random pick from any
 * non-generic sequence, which is first copied into a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class CommonUtils 
{
    #region SOUND
    public static AudioClip GetRandomClip(this MonoBehaviour mono)
    {
        AudioClip clip = null;
        return clip;
    }
    #endregion

    /// <summary>
    /// возвращаем рандомный предмет из коллекции
    /// Usage: int value = list.GetRandomItem<int>();
    /// </summary>
    public static T GetRandomItem<T>(this IEnumerable arr)
    {
        var list = new List<object>();

        foreach (var i in arr)
        {
            list.Add(i);
        }

        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count-1. An empty sequence gives Range(0, 0), which returns 0, and the indexing then
        // throws.
        var randomObj = list[UnityEngine.Random.Range(0, list.Count)];

        // Throws InvalidCastException if the picked item is not a T.
        return (T)randomObj;
    }
}
