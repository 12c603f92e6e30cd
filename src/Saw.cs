/*
 * Plays one randomly chosen saw sound on the first hit against a StickPart. Because the source is
 * kept, later hits start no new sound.
 */
using UnityEngine;

public class Saw : MonoBehaviour
{
    [SerializeField] AudioClip[] sounds;
    AudioSource source;
    
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.GetComponent<StickPart>() && ! source)
        {
            source = SoundsManager.CreateSound3D(transform, sounds.GetRandomItem<AudioClip>(), false);
        }
    }
}
