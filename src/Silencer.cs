/*
 * Plays the exhaust effects of the car it is parented under: StartEngine starts the smoke burst
 * and the flame together, Blipping replays just the smoke, and GasUp stops the flame.
 */
using System.Collections;
using UnityEngine;

public class Silencer : MonoBehaviour
{
    private Car car;
    [SerializeField] private ParticleSystem flame;
    [SerializeField] private ParticleSystem startEngine;

    public static bool flameOn;

    private void Start()
    {
        car = transform.parent.GetComponent<Car>();
    }
    
    private void FixedUpdate()
    {

    }

    public void StartEngine()
    {
        // The guard keeps repeated calls from restarting both effects while the flame is already
        // running.
        if (!flame.isPlaying)
        {
            startEngine.Play();
            flame.Play();
        }
    }

    private IEnumerator PlaySmoke()
    {
        for (int i = 0; i < 8; i++)
        {
            startEngine.Play();
            print("sfsefsjefn");
            yield return null;
        }
    }

    public void Blipping()
    {
        startEngine.Play();
    }

    public void GasUp()
    {
        flame.Stop();
    }
}
