/*
 * Wraps an AudioSource and runs a replaceable pitchControl action every frame. Awake installs a
 * default action that sets the pitch to 0.38 during slow motion and to 1 otherwise. Start caches
 * the source and shifts its priority by a random amount from -10 to 17.
 */
using System;
using UnityEngine;

//скрипт для владения звуками: ленивый, да и иначе тут никак...
[RequireComponent(typeof(AudioSource))]
public class SoundHolder : MonoBehaviour
{
    AudioSource source;
    /// <summary>
    /// Действие
    /// </summary>
    public Action pitchControl = () =>
    {
    }; 

    void Awake()
    {
        this.pitchControl = () =>
        {
            if (Time.timeScale < 1)
            {
                source.pitch = 0.38f;
                //0.38f - это Time.timescale
            }
            else
            {
                source.pitch = 1f;
            }
        };
    }
    
    void Start()
    {
        source = GetComponent<AudioSource>();
        source.priority += UnityEngine.Random.Range(-10, 18);
    }

    public void SetClip(AudioClip clip)
    {
        source.clip = clip;
    }

    void Update()
    {
        pitchControl();
    }
}
