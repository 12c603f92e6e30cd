/*
 * Gives a car part an impact sound and a spark when it hits a CAR-tagged object faster than 10
 * units per second while sound is enabled.
 */
using UnityEngine;

public class VehiclePart : MonoBehaviour
{
    [SerializeField] private AudioClip[] sounds;
    [SerializeField] private GameObject spark;
    private AudioSource source;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (SoundsManager.enabled)
        {
            // sqrMagnitude above 100 means speed above 10; a new sound starts only while source is
            // null or destroyed.
            if (col.relativeVelocity.sqrMagnitude > 100 && !source && col.transform.CompareTag("CAR"))
            {
                source = SoundsManager.CreateSound3D(transform, sounds.GetRandomItem<AudioClip>());
                source.priority = 50;
                // The spark appears one unit right of the first contact and is parented to the hit
                // object so it follows it.
                GameObject sparkObj = Instantiate(spark, col.contacts[0].point + new Vector2(1, 0), Quaternion.identity);
                sparkObj.transform.SetParent(col.transform, true);
            }
        }
    }
}
