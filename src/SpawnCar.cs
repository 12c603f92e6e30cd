/*
 * Puts the garage's chosen car into the scene unless a Car already exists. An index past the cars
 * array spawns the texto object instead.
 */
using UnityEngine;

public class SpawnCar : MonoBehaviour {

    [SerializeField]
    private GameObject[] cars;
    [SerializeField]
    private GameObject texto;

	// Use this for initialization
	void Awake () {
        Car myCar = FindObjectOfType<Car>();
        if (myCar)
        {
            // An existing Car wins, so no second one is spawned.
            return;
        }
        if (Garage.indexCurrentCar < cars.Length)
        {
            Instantiate(cars[Garage.indexCurrentCar], transform.position, Quaternion.identity);
        }else
        {
            Instantiate(texto, transform.position, Quaternion.identity);
        }
	}
}
