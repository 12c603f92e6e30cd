/*
 * Creates and plays sounds through static methods backed by the single instance stored in Awake.
 * Each call clones a holder prefab under the given parent, sets its clip and plays it. For a
 * non-looping clip, the holder is destroyed a little after the clip ends. The enabled switch is
 * kept in PlayerPrefs and gates every creation call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundsManager : MonoBehaviour {
    
    [SerializeField]
    private List<CarSoundSet> soundsCars;
    [Space(5)]
    [SerializeField]
    private GameObject carSound;
    [SerializeField]
    private GameObject soundHolder;
    [SerializeField]
    private GameObject soundHolder3D;

    [Header("Other Sounds")]
    private static SoundsManager inst;

    private void Awake()
    {
        // The static methods need an instance that has already run Awake. When there are several,
        // the one that woke last wins.
        inst = this;
    }

    private void Update()
    {

    }

    public static void CreateCarSound(Car car)
    {
        if (enabled)
        {
            //Create CarSound
            var go = Instantiate(inst.carSound, car.transform);
            CarSound cs = go.GetComponent<CarSound>();
            //Assign Sound Set
            if (Garage.indexCurrentCar < inst.soundsCars.Count)
            {
                if (Garage.indexCurrentCar != Garage.countCars)
                {
                    cs.soundSet = inst.soundsCars[Garage.indexCurrentCar];
                }
            }
        }
        
    }

    //Sound
    public static AudioSource CreateSound(Transform parent, AudioClip clip, bool loop = false)
    {
        // Returns null while sound is switched off, so callers check enabled first.
        if(enabled)
        {
            //Create Sound Holder
            var go = Instantiate(inst.soundHolder, parent);
            AudioSource src = go.GetComponent<AudioSource>();
            //Set clip
            src.clip = clip;
            // Looping holders are never scheduled for destruction and stay until their parent
            // goes.
            if (loop)
            { 
                src.loop = true;
            }
            else
            {
                // A null clip also skips the scheduled destroy.
                if(src.clip)
                    inst.StartCoroutine(DelayDestroy(src));
            }
            //Play
            src.Play();
            return src;
        }else
            return null;
    }
    //Sound3D
    public static AudioSource CreateSound3D(Transform parent, AudioClip clip, bool loop = false)
    { 
        if(enabled)
        {
            //Create Sound Holder 
            var go = Instantiate(inst.soundHolder3D, parent);
            AudioSource src = go.GetComponent<AudioSource>();
            //Set clip
            src.clip = clip;
            //Set loop
            if (loop)
            { 
                src.loop = true;
            }
            else
            {
                if (src.clip)
                    inst.StartCoroutine(DelayDestroy(src));
            }
            //Play
            src.Play();
            return src;
        }else
            return null;
    }
    //Destroy Holder Sound
    static IEnumerator DelayDestroy(AudioSource source)
    {
        // Half a second of margin past the clip's length.
        yield return new WaitForSeconds(source.clip.length + 0.5f);
        // The holder may already be gone with its parent, in which case the check is false.
        if (source)
            Destroy(source.gameObject);
    }

    //Switch
    public static bool enabled
    {
        get
        {
            if (PlayerPrefs.HasKey("sound"))
            {
                // The stored value is always written through bool.ToString, so it parses back as
                // "True" or "False". With no key saved, sound defaults to on.
                return bool.Parse(PlayerPrefs.GetString("sound"));
            }
            else
            {
                return true;
            }
        }
        set
        {
            PlayerPrefs.SetString("sound", value.ToString());
            PlayerPrefs.Save();
        }
    }
}
