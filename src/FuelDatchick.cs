/*
 * Drives a fuel needle from the static car's fuel. Start rewrites the curve so the fuel present at
 * start maps to 235 degrees. Update turns the arrow along the curve and fires the "Empty"
 * animation trigger below 7% of that starting amount. car must be assigned before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelDatchick : MonoBehaviour {

    [SerializeField]
    private AnimationCurve fuelCurve;
    [SerializeField]
    private Transform arrow;
    [SerializeField]
    private Animator anmtr;
    public static Car car;
    private float limitFuel;

    // Use this for initialization
    void Start () {
        // Keeps the original first key and replaces the rest with a single end key.
        Keyframe[] ks = new Keyframe[2] { fuelCurve.keys[0], new Keyframe(car.fuelAmount,235) };
        fuelCurve.keys = ks;
        // Starting fuel of 200 gives a limit of 14.
        limitFuel = (car.fuelAmount / 100) * 7;
    }
    // Update is called once per frame
    void Update () {
        arrow.localEulerAngles = new Vector3(0, 0, fuelCurve.Evaluate(car.fuelAmount));
        if (car.fuelAmount < limitFuel)
        {
            anmtr.SetTrigger("Empty");
        }
    }
}
